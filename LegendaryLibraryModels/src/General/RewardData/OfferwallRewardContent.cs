/*
 * Reward content with only the three base fields: Amount as an Int32, then RewardType and
 * SourceType as one byte each. ItemId is neither written nor read, so after construction from a
 * stream it stays zero.
 */
namespace LegendaryLibrary.Models.General.RewardData
{
    public class OfferwallRewardContent : RewardContent
    {
        public OfferwallRewardContent(ByteStream bs)
        {
            Deserialize(bs);
        }

        public override byte[] Serialize()
        {
            ByteStream bs = new ByteStream();

            bs.AddInt32(this.Amount);
            bs.AddByte((byte)RewardType);
            bs.AddByte((byte)SourceType);
            return bs.ToArray();
        }

        public override sealed void Deserialize(ByteStream bs)
        {
            this.Amount = bs.GetInt32();
            this.RewardType = (SocialData.GiftTypes)bs.GetByte();
            this.SourceType = (RewardSourceType)bs.GetByte();
        }
    }
}
