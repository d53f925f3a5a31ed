using LegendaryLibrary.Models.General.CharacterData;

namespace LegendaryLibrary.Models.General.AchievementsData
{
    /// <summary>
    /// Item upgrade goal: the hero byte, then the item id as Int32 (0 or less means any item).
    /// The common BaseAchievement fields come first, in both directions.
    /// </summary>
    public class UpgradeAnItemAchievement : BaseAchievement
    {
        public UpgradeAnItemAchievement()
        {
        }

        public UpgradeAnItemAchievement(ByteStream bs)
        {
            Deserialize(bs);
        }

        public CharacterTypes CharacterType { get; set; }
        public int ItemID { get; set; }

        public override byte[] Serialize()
        {
            var bs = new ByteStream();
            bs.AddBytes(base.Serialize());
            bs.AddByte((byte)CharacterType);
            bs.AddInt32(ItemID);
            return bs.ToArray();
        }

        public override void Deserialize(ByteStream bs)
        {
            base.Deserialize(bs);
            CharacterType = (CharacterTypes)bs.GetByte();
            ItemID = bs.GetInt32();
        }
    }
}
