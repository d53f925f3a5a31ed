/*
 * Carries map progress for several players, grouped by map info id. MapProgressData maps each id
 * to a list of PlayerMapProgress. Each PlayerMapProgress holds one player's scores per stage and
 * mode, star bytes per stage, the map id, identity strings, the highest difficulty reached, and a
 * PvP league and rank. Both classes create their maps in the constructor before Deserialize, which
 * adds into them, and both Serialize methods write the exact field order their Deserialize reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace LegendaryLibrary.Models.General.SocialData
{
    public class MapProgressData : IStreamable
    {
        public Dictionary<int, List<PlayerMapProgress>> PlayerMapProgresses { get; set; }

        public MapProgressData(ByteStream bs)
        {
            this.PlayerMapProgresses = new Dictionary<int, List<PlayerMapProgress>>();

            Deserialize(bs);
        }

        public byte[] Serialize()
        {
            ByteStream bs = new ByteStream();

            // A null map is written as a count of zero.
            if (PlayerMapProgresses == null)
                PlayerMapProgresses = new Dictionary<int, List<PlayerMapProgress>>();

            bs.AddInt32(PlayerMapProgresses.Count);
            foreach (var key in PlayerMapProgresses.Keys)
            {
                // Within each group the list count is written before the map id. Deserialize reads
                // in the same order: the count, then the id, then that many progress records.
                bs.AddInt32(PlayerMapProgresses[key].Count);
                bs.AddInt32(key);

                foreach (var progress in PlayerMapProgresses[key])
                {
                    bs.AddBytes(progress.Serialize());
                }
            }

            return bs.ToArray();
        }

        public void Deserialize(ByteStream bs)
        {
            try
            {
                int mapInfoID, progressesCount;

                int countPlayerMapProgresses = bs.GetInt32();

                for (int i = 0; i < countPlayerMapProgresses; i++)
                {
                    progressesCount = bs.GetInt32();
                    mapInfoID = bs.GetInt32();

                    List<PlayerMapProgress> playerMapProgresses = new List<PlayerMapProgress>();

                    for (int j = 0; j < progressesCount; j++)
                    {
                        playerMapProgresses.Add(new PlayerMapProgress(bs));
                    }

                    // A map id that appears twice makes Add throw, so group ids must be unique in
                    // the stream.
                    PlayerMapProgresses.Add(mapInfoID, playerMapProgresses);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
    }

    public class PlayerMapProgress : IStreamable
    {
        public PlayerMapProgress(ByteStream bs)
        {
            this.StageScores = new Dictionary<int, Dictionary<LegendaryLibrary.Models.General.MapData.MapModes, int>>();
            this.StageStarCounts = new Dictionary<int, List<byte>>();

            Deserialize(bs);
        }

        public string FacebookName { get; set; }

        public LegendaryLibrary.Models.General.MapData.MapModes MaxAchievedDifficulty { get; set; }

        public int MapID { get; set; }

        public string UserName { get; set; }

        public string PlatformUserID { get; set; }

        public string UserID { get; set; }

        public LegendaryLibrary.Models.Documents.User.Leagues UserPvPLeague { get; set; }

        public int UserPvPRank { get; set; }

        public Dictionary<int, List<byte>> StageStarCounts { get; set; }//dictionary StageId| NumberOfStarsInEachPlayMode

        /// <summary>
        /// Maps a stage id to a map of mode to score. For example, stage 3 with scores in two modes
        /// is written as 3, then 2, then a mode byte and an Int32 score for each mode.
        /// </summary>
        public Dictionary<int, Dictionary<LegendaryLibrary.Models.General.MapData.MapModes, int>> StageScores { get; set; }

        public byte[] Serialize()
        {
            ByteStream bs = new ByteStream();

            //StageScores
            if (StageScores == null)
                StageScores = new Dictionary<int, Dictionary<LegendaryLibrary.Models.General.MapData.MapModes, int>>();

            // Layout is the score section, then the star section, then the single-value fields.
            // Each section is a count followed by that many stage entries, and each entry has its
            // own inner count.
            bs.AddInt32(StageScores.Count);
            foreach (var stageId in StageScores.Keys)
            {
                bs.AddInt32(stageId);
                bs.AddInt32(StageScores[stageId].Count);

                foreach (var mode in StageScores[stageId].Keys)
                {
                    // Modes are stored as one byte each, so mode values must fit in a byte to
                    // round-trip.
                    bs.AddByte((byte)mode);
                    bs.AddInt32(StageScores[stageId][mode]);
                }
            }

            //StageStarCounts
            if (StageStarCounts == null)
                StageStarCounts = new Dictionary<int, List<byte>>();

            bs.AddInt32(StageStarCounts.Count);
            foreach (var stageId in StageStarCounts.Keys)
            {
                bs.AddInt32(stageId);
                bs.AddInt32(StageStarCounts[stageId].Count);

                foreach (var starCount in StageStarCounts[stageId])
                {
                    // Each star list is written as its length and then one byte per entry.
                    bs.AddByte((byte)starCount);
                }
            }

            // The single-value fields follow in this fixed order, which is not the order the
            // properties are declared. Deserialize follows this order, not the declarations.
            bs.AddInt32(MapID);
            bs.AddString(PlatformUserID);
            bs.AddString(this.UserName);
            bs.AddByte((byte)this.MaxAchievedDifficulty);
            bs.AddString(this.FacebookName);
            bs.AddString(this.UserID);
            bs.AddByte((byte)this.UserPvPLeague);
            bs.AddInt32(this.UserPvPRank);

            return bs.ToArray();
        }

        public void Deserialize(ByteStream bs)
        {
            try
            {
                // A failed read is passed on to the caller.
                int stageScoresCount = bs.GetInt32();
                int stageId;
                int modePlayedCount;

                for (int i = 0; i < stageScoresCount; i++)
                {
                    stageId = bs.GetInt32();
                    // The inner map is added before its entries are read so that entries can be
                    // added by stage id. A repeated stage id, or a repeated mode within one stage,
                    // makes Add throw.
                    StageScores.Add(stageId, new Dictionary<LegendaryLibrary.Models.General.MapData.MapModes, int>());

                    modePlayedCount = bs.GetInt32();
                    for (int j = 0; j < modePlayedCount; j++)
                    {
                        // The mode byte is read before the score because C# evaluates arguments
                        // left to right, which matches the mode-then-score order Serialize writes.
                        StageScores[stageId].Add((LegendaryLibrary.Models.General.MapData.MapModes)bs.GetByte(), bs.GetInt32());
                    }
                }


                // The same count variable is reused for the star section. Each entry is read as a
                // stage id, a list length, and then that many bytes.
                stageScoresCount = bs.GetInt32();
                for (int i = 0; i < stageScoresCount; i++)
                {
                    stageId = bs.GetInt32();
                    List<byte> starCounts = new List<byte>();
                    int starCountListCount = bs.GetInt32();

                    for (int j = 0; j < starCountListCount; j++)
                    {
                        starCounts.Add(bs.GetByte());
                    }

                    StageStarCounts.Add(stageId, starCounts);
                }


                MapID = bs.GetInt32();
                PlatformUserID = bs.GetString();
                UserName = bs.GetString();
                MaxAchievedDifficulty = (LegendaryLibrary.Models.General.MapData.MapModes)bs.GetByte();
                FacebookName = bs.GetString();
                UserID = bs.GetString();
                UserPvPLeague = (LegendaryLibrary.Models.Documents.User.Leagues)bs.GetByte();
                UserPvPRank = bs.GetInt32();
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
