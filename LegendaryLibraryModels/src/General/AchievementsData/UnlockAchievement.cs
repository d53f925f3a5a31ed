using LegendaryLibrary.Models.General.MapData;

namespace LegendaryLibrary.Models.General.AchievementsData
{
    /// <summary>
    /// Unlock goal: the sub-type and the mode, one byte each after the common fields.
    /// The common BaseAchievement fields come first, in both directions.
    /// </summary>
    public class UnlockAchievement : BaseAchievement
    {
        public UnlockAchievement()
        {
        }

        public UnlockAchievement(ByteStream bs)
        {
            Deserialize(bs);
        }

        public UnlockAchievementSubType UnlockAchievementSubType { get; set; }
        public MapModes Difficulty { get; set; }

        public override byte[] Serialize()
        {
            var bs = new ByteStream();
            bs.AddBytes(base.Serialize());
            bs.AddByte((byte)UnlockAchievementSubType);
            bs.AddByte((byte)Difficulty);
            return bs.ToArray();
        }

        public override void Deserialize(ByteStream bs)
        {
            base.Deserialize(bs);
            UnlockAchievementSubType = (UnlockAchievementSubType)bs.GetByte();
            Difficulty = (MapModes)bs.GetByte();
        }
    }
}
