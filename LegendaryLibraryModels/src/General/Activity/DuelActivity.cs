/*
 * Describes a finished PvP duel for the activity feed and appends its fields after the common
 * ActivityFeedItem ones. Serialize writes the base bytes first, and these begin with the type
 * byte. Deserialize is normally reached through DeserializeActivityFeedItem, which has already
 * read that type byte. So Deserialize reads only the common fields and then this class's own
 * fields.
 */
using LegendaryLibrary.Models.Documents.User;
using LegendaryLibrary.Models.General.CharacterData;

namespace LegendaryLibrary.Models.General.Activity
{
    /// <summary>
    /// A PvP duel against this player: who the opponent was and how it ended.
    /// </summary>
    public class DuelActivity : ActivityFeedItem
    {
        public DuelActivity()
        {
            // Set in the constructor so the type byte that base.Serialize writes is Duel, and the
            // item comes back as a DuelActivity.
            ActivityFeedType = ActivityFeedTypes.Duel;
        }

        public string UserID { get; set; }
        public string UserName { get; set; }
        public string PlatformUserID { get; set; }
        public int Rank { get; set; }
        public Leagues League { get; set; }
        public CharacterTypes HighestLevelHero { get; set; }
        public DuelActivityResultTypes DuelActivityResultType { get; set; }

        public override byte[] Serialize()
        {
            var bs = new ByteStream();
            bs.AddBytes(base.Serialize());
            bs.AddString(UserID);
            bs.AddString(UserName);
            // PlatformUserID uses the nullable string pair on both sides, unlike the two strings
            // before it.
            bs.AddNullableString(PlatformUserID);
            bs.AddInt32(Rank);
            bs.AddByte((byte)League);
            bs.AddByte((byte)HighestLevelHero);
            bs.AddByte((byte)DuelActivityResultType);
            return bs.ToArray();
        }

        public override void Deserialize(ByteStream bs)
        {
            // The reads must follow Serialize's order: base fields, three strings, the Int32 rank,
            // then three bytes.
            base.Deserialize(bs);
            UserID = bs.GetString();
            UserName = bs.GetString();
            PlatformUserID = bs.GetNullableString();
            Rank = bs.GetInt32();
            League = (Leagues)bs.GetByte();
            HighestLevelHero = (CharacterTypes)bs.GetByte();
            DuelActivityResultType = (DuelActivityResultTypes)bs.GetByte();
        }
    }
}
