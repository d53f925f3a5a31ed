using LegendaryLibrary.Models.General.CharacterData;

namespace LegendaryLibrary.Models.General.AchievementsData
{
    /// <summary>
    /// Skill goal: the hero byte, then the skill id as Int32 (0 or less means any skill).
    /// The common BaseAchievement fields come first, in both directions.
    /// </summary>
    public class LearnSkillAchievement : BaseAchievement
    {
        public LearnSkillAchievement()
        {
        }

        public LearnSkillAchievement(ByteStream bs)
        {
            Deserialize(bs);
        }

        public CharacterTypes CharacterType { get; set; }
        public int SkillID { get; set; }

        public override byte[] Serialize()
        {
            var bs = new ByteStream();
            bs.AddBytes(base.Serialize());
            bs.AddByte((byte)CharacterType);
            bs.AddInt32(SkillID);
            return bs.ToArray();
        }

        public override void Deserialize(ByteStream bs)
        {
            base.Deserialize(bs);
            CharacterType = (CharacterTypes)bs.GetByte();
            SkillID = bs.GetInt32();
        }
    }
}
