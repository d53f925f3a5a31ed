using LegendaryLibrary.Models.General.CharacterData;

namespace LegendaryLibrary.Models.General.AchievementsData
{
    /// <summary>
    /// Recruit goal: the hero byte, then the hero count and the level as Int32 (level 0 or less means any).
    /// The common BaseAchievement fields come first, in both directions.
    /// </summary>
    public class RecruitAHeroAchievement : BaseAchievement
    {
        public RecruitAHeroAchievement()
        {
        }

        public RecruitAHeroAchievement(ByteStream bs)
        {
            Deserialize(bs);
        }

        public CharacterTypes CharacterType { get; set; }
        public int Amount { get; set; }
        public int Level { get; set; }

        public override byte[] Serialize()
        {
            var bs = new ByteStream();
            bs.AddBytes(base.Serialize());
            bs.AddByte((byte)CharacterType);
            bs.AddInt32(Amount);
            bs.AddInt32(Level);
            return bs.ToArray();
        }

        public override void Deserialize(ByteStream bs)
        {
            base.Deserialize(bs);
            CharacterType = (CharacterTypes)bs.GetByte();
            Amount = bs.GetInt32();
            Level = bs.GetInt32();
        }
    }
}
