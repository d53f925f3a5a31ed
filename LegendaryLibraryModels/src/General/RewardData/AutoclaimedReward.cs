/*
 * Carries a user's gold, crystal and energy balances, two Int64 time values and one Gift. The
 * object is read from a ByteStream on construction, and Serialize writes it back in the same
 * order: three Int32s, two Int64s, then the gift's own bytes.
 */
using LegendaryLibrary.Models.General.SocialData;

namespace LegendaryLibrary.Models.General.RewardData
{
    public class AutoclaimedReward : IStreamable
    {
        public int UserCreditsGold { get; set; }
        public int UserCreditsCrystal { get; set; }
        public int UserEnergy { get; set; }
        public long LastEnergyCalculationTime { get; set; }
        public long ServerTimeStamp { get; set; }
        public Gift Reward { get; set; }
 
        public AutoclaimedReward(ByteStream bs)
        {
            Deserialize(bs);
        }

        public byte[] Serialize()
        {
            ByteStream bs = new ByteStream();
            bs.AddInt32(this.UserCreditsGold);
            bs.AddInt32(this.UserCreditsCrystal);
            bs.AddInt32(this.UserEnergy);
            bs.AddInt64(this.LastEnergyCalculationTime);
            bs.AddInt64(this.ServerTimeStamp);
            // Reward must be set before Serialize. The Gift constructor reads its amount and type
            // bytes back from the same stream.
            bs.AddBytes(this.Reward.Serialize());
            return bs.ToArray();
        }

        public void Deserialize(ByteStream bs)
        {
            this.UserCreditsGold = bs.GetInt32();
            this.UserCreditsCrystal = bs.GetInt32();
            this.UserEnergy = bs.GetInt32();
            this.LastEnergyCalculationTime = bs.GetInt64();
            this.ServerTimeStamp = bs.GetInt64();
            this.Reward = new Gift(bs);
        }
    }
}
