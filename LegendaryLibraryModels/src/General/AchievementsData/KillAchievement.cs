using LegendaryLibrary.Models.General.CharacterData;

namespace LegendaryLibrary.Models.General.AchievementsData
{
    /// <summary>
    /// Kill goal: the enemy race and whether it must be a boss, one byte each after the common fields.
    /// The common BaseAchievement fields come first, in both directions.
    /// </summary>
    public class KillAchievement : BaseAchievement
    {
        public KillAchievement()
        {
        }

        public KillAchievement(ByteStream bs)
        {
            Deserialize(bs);
        }

        public Enemy.AIRaces Race { get; set; }
        public EnemyKillType IsBoss { get; set; }

        public override byte[] Serialize()
        {
            var bs = new ByteStream();
            bs.AddBytes(base.Serialize());
            bs.AddByte((byte)Race);
            bs.AddByte((byte)IsBoss);
            return bs.ToArray();
        }

        public override void Deserialize(ByteStream bs)
        {
            base.Deserialize(bs);
            Race = (Enemy.AIRaces)bs.GetByte();
            IsBoss = (EnemyKillType)bs.GetByte();
        }
    }
}
