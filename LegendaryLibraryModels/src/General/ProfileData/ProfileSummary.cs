/*
 * A compact player record for leaderboards and profile lists: ids, name, rank, league, top hero,
 * guild info, team score and match stats. Serialize and Deserialize share one fixed field order,
 * and DeserializeList reads a count followed by that many summaries back to back.
 */
using System.Collections.Generic;
using LegendaryLibrary.Models.Documents.Guild;
using LegendaryLibrary.Models.Documents.User;
using LegendaryLibrary.Models.General.CharacterData;

namespace LegendaryLibrary.Models.General.ProfileData
{
    /// <summary>
    /// Used in leaderboards, profile lists, etc.
    /// </summary>
    public class ProfileSummary : IStreamable
    {
        public string PlatformUserID { get; set; }
        public string UserID { get; set; }
        public string UserName { get; set; }
        public int Rank { get; set; }
        public Leagues League { get; set; }
        public CharacterTypes HighestLevelHero { get; set; }
        public UserGuildInfo GuildInfo { get; set; }
        public float TeamScore { get; set; }
        public int WinLossRatio { get; set; }
        public int TotalMatchCount { get; set; }

        /// <summary>
        /// Only this constructor sets the three strings to empty. The stream constructor leaves
        /// them to Deserialize, and GuildInfo stays null here until Serialize supplies a default.
        /// </summary>
        public ProfileSummary()
        {
            PlatformUserID = "";
            UserID = "";
            UserName = "";
        }

        public ProfileSummary(ByteStream bs)
        {
            Deserialize(bs);
        }

        public byte[] Serialize()
        {
            var bs = new ByteStream();
            bs.AddString(PlatformUserID);
            bs.AddString(UserID);
            bs.AddString(UserName);
            bs.AddInt32(Rank);
            bs.AddByte((byte) League);
            bs.AddByte((byte)HighestLevelHero);
            // A null GuildInfo becomes a default UserGuildInfo on the instance, because
            // Deserialize reads one unconditionally.
            if (GuildInfo == null)
                GuildInfo = new UserGuildInfo();
            bs.AddBytes(GuildInfo.Serialize());
            bs.AddFloat(TeamScore);
            bs.AddInt32(WinLossRatio);
            bs.AddInt32(TotalMatchCount);
            return bs.ToArray();
        }

        public void Deserialize(ByteStream bs)
        {
            PlatformUserID = bs.GetString();
            UserID = bs.GetString();
            UserName = bs.GetString();
            Rank = bs.GetInt32();
            League = (Leagues) bs.GetByte();
            HighestLevelHero = (CharacterTypes)bs.GetByte();
            // UserGuildInfo consumes its own bytes here, so the team score and match stats that
            // follow are read only after it.
            GuildInfo = new UserGuildInfo(bs);
            TeamScore = bs.GetFloat();
            WinLossRatio = bs.GetInt32();
            TotalMatchCount = bs.GetInt32();
        }

        /// <summary>
        /// Expects an int count followed by that many summaries in Serialize's layout. A count of 0
        /// gives an empty list.
        /// </summary>
        public static List<ProfileSummary> DeserializeList(ByteStream bs)
        {
            var list = new List<ProfileSummary>();
            var c = bs.GetInt32();
            for (var i = 0; i < c; i++)
            {
                list.Add(new ProfileSummary(bs));
            }
            return list;
        }
    }
}
