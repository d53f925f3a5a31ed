/*
 * Tracks one in-game reward and whether it has been claimed. The reward's own bytes are written
 * first and then one boolean, and both are read back in that order, so the flag is found only
 * after the reward block ends.
 */
using LegendaryLibrary.Models.General.RewardData;

namespace LegendaryLibrary.Models.General.MapData.MapProgress
{
    public class InGameRewardStatus : IStreamable
    {
        
        public InGameRewardStatus(ByteStream bs)
        {
            Deserialize(bs);
        }
         
        public InGameRewardContent RewardContent { get; set; }
        public bool IsClaimed { get; set; }
         
        public byte[] Serialize()
        {
            var bs = new ByteStream();

            bs.AddBytes(RewardContent.Serialize());
            bs.AddBoolean(IsClaimed);
            return bs.ToArray();
        }

        public void Deserialize(ByteStream bs)
        {
            RewardContent = new InGameRewardContent(bs);
            IsClaimed = bs.GetBoolean();
        }
    }
}
