namespace LegendaryLibrary.Models.General.AchievementsData
{
    /// <summary>
    /// Spending goal: the payment type, one byte after the common fields; the amount is StableProgress.
    /// The common BaseAchievement fields come first, in both directions.
    /// </summary>
    public class SpendMoneyAchievement : BaseAchievement
    {
        public SpendMoneyAchievement()
        {
        }

        public SpendMoneyAchievement(ByteStream bs)
        {
            Deserialize(bs);
        }

        public PaymentTypes PaymentType { get; set; }

        public override byte[] Serialize()
        {
            var bs = new ByteStream();
            bs.AddBytes(base.Serialize());
            bs.AddByte((byte)PaymentType);
            return bs.ToArray();
        }

        public override void Deserialize(ByteStream bs)
        {
            base.Deserialize(bs);
            PaymentType = (PaymentTypes)bs.GetByte();
        }
    }
}
