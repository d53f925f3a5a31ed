/*
 * Holds one player's leaderboard entry and converts it to and from a ByteStream. Serialize writes
 * the fields in a fixed order, and Deserialize reads them back in exactly that order, so the two
 * methods must change together. DeserializeList reads an Int32 count and then that many entries
 * from one shared stream.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

using LegendaryLibrary.Models.General.CharacterData;
using LegendaryLibrary.Models.Documents.User;

namespace LegendaryLibrary.Models.General.Leaderboard
{
    public class PlayerRankInfo : IStreamable
    {
        #region Constructor
        public PlayerRankInfo(ByteStream bs)
        {
            Deserialize(bs);
        }
        #endregion Constructor

        #region Properties
        public string PlatformUserID { get; set; }
        public string UserID { get; set; }
        public string UserName { get; set; }
        public int Rank { get; set; }   // Rank
        public Leagues League { get; set; }     // League
        public int WinLossRatio { get; set; }   // Win-Loss in percentage of User
        public CharacterTypes HighestLevelHero { get; set; }    // HighestLevelHero
        public int TotalMatchCount { get; set; }
        #endregion Properties

        public byte[] Serialize()
        {
            var bs = new ByteStream();

            bs.AddString(PlatformUserID);
            bs.AddString(UserID);
            bs.AddString(UserName);
            bs.AddInt32(Rank);
            // Only the low byte of each enum value is written, and Deserialize casts that byte
            // straight back to the enum.
            bs.AddByte((byte)League);
            bs.AddInt32(WinLossRatio);
            bs.AddByte((byte)HighestLevelHero);
            bs.AddInt32(TotalMatchCount);

            return bs.ToArray();
        }

        public void Deserialize(ByteStream bs)
        {
            PlatformUserID = bs.GetString();
            UserID = bs.GetString();
            UserName = bs.GetString();
            Rank = bs.GetInt32();
            League = (Leagues)bs.GetByte();
            WinLossRatio = bs.GetInt32();
            HighestLevelHero = (CharacterTypes)bs.GetByte();
            TotalMatchCount = bs.GetInt32();
        }


        public static List<PlayerRankInfo> DeserializeList(ByteStream bs)
        {
            var ret = new List<PlayerRankInfo>();

            // Serialize writes no such count prefix. Each constructed entry moves the stream past
            // its own fields, so the entries are read one after another.
            int count = bs.GetInt32();

            for (int i = 0; i < count; i++)
            {
                ret.Add(new PlayerRankInfo(bs));
            }

            return ret;
        }
    }
}
