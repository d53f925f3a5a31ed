/*
 * Reward content for in-game rewards. Unlike the offerwall, video and retention variants, it also
 * carries ItemId, written as an Int32 after the amount, reward type and source type. Deserialize
 * reads the four fields back in that same order.
 */
namespace LegendaryLibrary.Models.General.RewardData
{
    public class InGameRewardContent : RewardContent
    {
        public InGameRewardContent(ByteStream bs)
        {
            Deserialize(bs);
        }

        public override byte[] Serialize()
        {
            ByteStream bs = new ByteStream();
            bs.AddInt32(this.Amount);
            bs.AddByte((byte)RewardType);
            bs.AddByte((byte)SourceType);
            bs.AddInt32(this.ItemId);
            return bs.ToArray();
        }

        public override sealed void Deserialize(ByteStream bs)
        {
            this.Amount = bs.GetInt32();
            this.RewardType = (SocialData.GiftTypes)bs.GetByte();
            this.SourceType = (RewardSourceType)bs.GetByte();
            this.ItemId = bs.GetInt32();
        }
    }
}
