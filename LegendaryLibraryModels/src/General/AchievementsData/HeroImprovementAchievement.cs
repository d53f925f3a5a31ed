using LegendaryLibrary.Models.General.CharacterData;

namespace LegendaryLibrary.Models.General.AchievementsData
{
    /// <summary>
    /// Hero level-up and gear goal: the hero byte, then the level and the armor set index as Int32.
    /// The common BaseAchievement fields come first, in both directions.
    /// </summary>
    public class HeroImprovementAchievement : BaseAchievement
    {
        public HeroImprovementAchievement()
        {
        }

        public HeroImprovementAchievement(ByteStream bs)
        {
            Deserialize(bs);
        }

        public CharacterTypes CharacterType { get; set; }
        public int CharacterLevel { get; set; }
        public int ArmorIndex { get; set; }

        public override byte[] Serialize()
        {
            var bs = new ByteStream();
            bs.AddBytes(base.Serialize());
            bs.AddByte((byte)CharacterType);
            bs.AddInt32(CharacterLevel);
            bs.AddInt32(ArmorIndex);
            return bs.ToArray();
        }

        public override void Deserialize(ByteStream bs)
        {
            base.Deserialize(bs);
            CharacterType = (CharacterTypes)bs.GetByte();
            CharacterLevel = bs.GetInt32();
            ArmorIndex = bs.GetInt32();
        }
    }
}
