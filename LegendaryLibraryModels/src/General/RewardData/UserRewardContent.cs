/*
 * Reward content for gifts sent by another user. Besides the base amount, reward type and source
 * type, it carries the sender's ProfileSummary and an expiry date, written and read in that order.
 * The first constructor builds a new gift in code, and the second reads one from a stream.
 */
using System;
using LegendaryLibrary.Models.General.ProfileData;

namespace LegendaryLibrary.Models.General.RewardData
{
    public class UserRewardContent : RewardContent
    {
        public UserRewardContent(int amount, bool isGuildGift, ProfileSummary summary, DateTime expireDate)
        {
            this.Amount = amount;
            this.RewardType = SocialData.GiftTypes.Energy;
            // For example, isGuildGift set to true gives GuildSupportGift and false gives
            // FbPrivateGift; Reward.Deserialize maps both back to this class.
            this.SourceType = isGuildGift ? RewardSourceType.GuildSupportGift : RewardSourceType.FbPrivateGift;
            this.SenderSummary = summary;
            this.ExpiresAt = expireDate;
        }

        public UserRewardContent(ByteStream bs)
        {
            Deserialize(bs);
        }

        public ProfileSummary SenderSummary { get; set; }
        public DateTime ExpiresAt { get; set; }

        public sealed override byte[] Serialize()
        {
            ByteStream bs = new ByteStream();

            bs.AddInt32(this.Amount);
            bs.AddByte((byte)RewardType);
            bs.AddByte((byte)SourceType);
            // SenderSummary must be set here, and the ProfileSummary constructor reads its bytes
            // back from the same stream.
            bs.AddBytes(SenderSummary.Serialize());
            bs.AddDateTime(ExpiresAt);

            return bs.ToArray();
        }

        public sealed override void Deserialize(ByteStream bs)
        {
            this.Amount = bs.GetInt32();
            this.RewardType = (SocialData.GiftTypes)bs.GetByte();
            this.SourceType = (RewardSourceType)bs.GetByte();
            this.SenderSummary = new ProfileSummary(bs);
            this.ExpiresAt = bs.GetDateTime();
        }
    }
}
