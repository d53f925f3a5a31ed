using LegendaryLibrary.Models.General.RewardData;

namespace LegendaryLibrary.Models.General.Activity
{
    /// <summary>
    /// A gift sent to a guild's members: the guild and the reward they can claim.
    /// </summary>
    public class GuildGiftActivity : ActivityFeedItem
    {
        public GuildGiftActivity()
        {
            ActivityFeedType = ActivityFeedTypes.GuildGift;
        }

        public string GuildID { get; set; }
        public Reward Reward { get; set; }

        /// <summary>
        /// Reward must be set before calling, since it is written without a null check.
        /// </summary>
        public override byte[] Serialize()
        {
            var bs = new ByteStream();
            bs.AddBytes(base.Serialize());
            bs.AddString(GuildID);
            bs.AddBytes(Reward.Serialize());
            return bs.ToArray();
        }

        public override void Deserialize(ByteStream bs)
        {
            base.Deserialize(bs);
            GuildID = bs.GetString();
            Reward = new Reward(bs);
        }
    }
}
