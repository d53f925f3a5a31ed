using LegendaryLibrary.Models.Documents.Guild;

namespace LegendaryLibrary.Models.General.Activity
{
    /// <summary>
    /// A guild's look, description or privacy changed. All three are carried; the type says which
    /// one the members apply.
    /// </summary>
    public class GuildFeaturesChangedActivity : ActivityFeedItem
    {
        public GuildFeaturesChangedActivity()
        {
            ActivityFeedType = ActivityFeedTypes.GuildFeature;
        }

        public string GuildID { get; set; }
        public GuildFeaturesChangedActivityTypes GuildFeaturesChangedActivityType { get; set; }
        public GuildVisuals GuildVisuals { get; set; }
        public string GuildDescription { get; set; }
        public bool GuildPrivacy { get; set; }

        /// <summary>
        /// A null GuildVisuals is written as the default visuals.
        /// </summary>
        public override byte[] Serialize()
        {
            var bs = new ByteStream();
            bs.AddBytes(base.Serialize());
            bs.AddString(GuildID);
            bs.AddByte((byte)GuildFeaturesChangedActivityType);
            bs.AddBytes((GuildVisuals ?? new GuildVisuals()).Serialize());
            bs.AddString(GuildDescription ?? "");
            bs.AddBoolean(GuildPrivacy);
            return bs.ToArray();
        }

        public override void Deserialize(ByteStream bs)
        {
            base.Deserialize(bs);
            GuildID = bs.GetString();
            GuildFeaturesChangedActivityType = (GuildFeaturesChangedActivityTypes)bs.GetByte();
            GuildVisuals = new GuildVisuals(bs);
            GuildDescription = bs.GetString();
            GuildPrivacy = bs.GetBoolean();
        }
    }
}
