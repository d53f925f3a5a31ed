/*
 * Holds a player's PvP standing: the current and best league and rank, win and loss streaks and
 * totals, the last match time, a percentage value and a per-league reward table. Serialize writes
 * these fixed fields and then the reward table, and Deserialize reads them in the same order. The
 * static helpers encode and decode the reward table, and one helper decodes a count-prefixed
 * dictionary of these records keyed by string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using LegendaryLibrary.Models.General.MapData;

namespace LegendaryLibrary.Models.Documents.User {
    public class UserPvPData : IStreamable {

        /// <summary>
        /// This constructor leaves PvPLeagueRewards null, and Serialize still handles that because
        /// its helper writes a null table as count 0.
        /// </summary>
        public UserPvPData() {

        }
        public UserPvPData(ByteStream bs) {
            Deserialize(bs);
        }

        public Leagues League { get; set; }
        public byte Rank { get; set; }
        public int LongestWinStreak { get; set; }
        public int ConsecutiveWinCount { get; set; }
        public int ConsecutiveLossCount { get; set; }
        public int WinCount { get; set; }
        public int LossCount { get; set; }
        public Leagues MaxAchievedLeague { get; set; }
        public byte MaxAchievedRank { get; set; }
        public DateTime LastPvpDate { get; set; }
        public int PercentageInPvPUsers { get; set; }
        public Dictionary<Leagues, MapProgress.InGameRewardStatus> PvPLeagueRewards { get; set; }

        public byte[] Serialize() {
            var bs = new ByteStream();
            // League and MaxAchievedLeague are each stored as a single byte.
            bs.AddByte((byte)League);
            bs.AddByte(Rank);
            bs.AddInt32(LongestWinStreak);
            bs.AddInt32(ConsecutiveWinCount);
            bs.AddInt32(ConsecutiveLossCount);
            bs.AddInt32(WinCount);
            bs.AddInt32(LossCount);
            bs.AddByte((byte)MaxAchievedLeague);
            bs.AddByte(MaxAchievedRank);
            bs.AddDateTime(LastPvpDate);
            bs.AddInt32(PercentageInPvPUsers);
            // A null reward table is written with count 0, so it reads back as an empty dictionary
            // rather than null.
            bs.AddBytes(SerializeLeagueRewardContentDictionary(PvPLeagueRewards));
            return bs.ToArray();
        }

        /// <summary>
        /// The field order must mirror Serialize. A failed read is passed on to the caller.
        /// </summary>
        public void Deserialize(ByteStream bs) {
            try {
                // Each line here matches a write in Serialize, and the reward table must be read
                // last.
                League = (Leagues)bs.GetByte();
                Rank = bs.GetByte();
                LongestWinStreak = bs.GetInt32();
                ConsecutiveWinCount = bs.GetInt32();
                ConsecutiveLossCount = bs.GetInt32();
                WinCount = bs.GetInt32();
                LossCount = bs.GetInt32();
                MaxAchievedLeague = (Leagues)bs.GetByte();
                MaxAchievedRank = bs.GetByte();
                LastPvpDate = bs.GetDateTime();
                PercentageInPvPUsers = bs.GetInt32();
                PvPLeagueRewards = DeserializeLeagueRewardContentDictionary(bs);
            }
            catch { throw; }
        }



        /// <summary>
        /// Reads an Int32 count, then each string key followed by one record. A key that repeats
        /// makes Add throw.
        /// </summary>
        public static Dictionary<string, UserPvPData> DeserializeUserPvPDataDictionary(ByteStream bs) {
            var dictionary = new Dictionary<string, UserPvPData>();

            int count = bs.GetInt32();
            for (int i = 0; i < count; i++) {
                dictionary.Add(bs.GetString(), new UserPvPData(bs));
            }

            return dictionary;
        }

        /// <summary>
        /// The layout is a count, then for each entry a byte league followed by the reward status's
        /// own bytes.
        /// </summary>
        public static byte[] SerializeLeagueRewardContentDictionary(Dictionary<Leagues, MapProgress.InGameRewardStatus> dictionary) {
            if (dictionary == null) dictionary = new Dictionary<Leagues, MapProgress.InGameRewardStatus>();

            var bs = new ByteStream();

            bs.AddInt32(dictionary.Count);
            foreach (KeyValuePair<Leagues, MapProgress.InGameRewardStatus> item in dictionary) {
                bs.AddByte((byte)item.Key);
                bs.AddBytes(item.Value.Serialize());
            }

            return bs.ToArray();
        }

        public static Dictionary<Leagues, MapProgress.InGameRewardStatus> DeserializeLeagueRewardContentDictionary(ByteStream bs) {
            var dictionary = new Dictionary<Leagues, MapProgress.InGameRewardStatus>();

            int count = bs.GetInt32();
            for (int i = 0; i < count; i++) {
                // The key byte is read before the reward status's constructor reads its bytes,
                // which matches the write order.
                Leagues key = (Leagues)bs.GetByte();
                dictionary.Add(key, new MapProgress.InGameRewardStatus(bs));
            }

            return dictionary;
        }

    }

}
