/*
 * Holds retention reward content in the same three-field layout: an Int32 amount, then one byte
 * for the reward type and one for the source type. ItemId is left out of both directions, so it
 * stays at its default of zero.
 */
namespace LegendaryLibrary.Models.General.RewardData
{
    public class RetentionRewardContent : RewardContent
    {
        public RetentionRewardContent(ByteStream bs)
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
