using LegendaryLibrary.Models.General.ProfileData;

namespace LegendaryLibrary.Models.General.Activity
{
    /// <summary>
    /// A change of a guild's membership (invitation, request, join, leave, rank...): the player it
    /// is about, the guild, and where the request stands.
    /// </summary>
    public class GuildMemberActivity : ActivityFeedItem
    {
        public GuildMemberActivity()
        {
            ActivityFeedType = ActivityFeedTypes.GuildMember;
        }

        public string GuildID { get; set; }
        public ProfileSummary ProfileSummary { get; set; }
        public GuildMemberActivityTypes GuildMemberActivityType { get; set; }
        public GuildMemberActivityResultTypes ActivityResult { get; set; }

        /// <summary>
        /// ProfileSummary must be set before calling, since it is written without a null check.
        /// </summary>
        public override byte[] Serialize()
        {
            var bs = new ByteStream();
            bs.AddBytes(base.Serialize());
            bs.AddString(GuildID);
            bs.AddBytes(ProfileSummary.Serialize());
            bs.AddByte((byte)GuildMemberActivityType);
            bs.AddByte((byte)ActivityResult);
            return bs.ToArray();
        }

        public override void Deserialize(ByteStream bs)
        {
            base.Deserialize(bs);
            GuildID = bs.GetString();
            ProfileSummary = new ProfileSummary(bs);
            GuildMemberActivityType = (GuildMemberActivityTypes)bs.GetByte();
            ActivityResult = (GuildMemberActivityResultTypes)bs.GetByte();
        }
    }
}
