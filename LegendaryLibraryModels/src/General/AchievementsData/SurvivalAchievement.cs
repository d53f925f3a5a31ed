using LegendaryLibrary.Models.General.MapData;

namespace LegendaryLibrary.Models.General.AchievementsData
{
    /// <summary>
    /// Survival goal: the mode byte, then the wave to pass and the kill amount as Int32.
    /// The common BaseAchievement fields come first, in both directions.
    /// </summary>
    public class SurvivalAchievement : BaseAchievement
    {
        public SurvivalAchievement()
        {
        }

        public SurvivalAchievement(ByteStream bs)
        {
            Deserialize(bs);
        }

        public MapModes Difficulty { get; set; }
        public int WaveNumber { get; set; }
        public int KillAmount { get; set; }

        public override byte[] Serialize()
        {
            var bs = new ByteStream();
            bs.AddBytes(base.Serialize());
            bs.AddByte((byte)Difficulty);
            bs.AddInt32(WaveNumber);
            bs.AddInt32(KillAmount);
            return bs.ToArray();
        }

        public override void Deserialize(ByteStream bs)
        {
            base.Deserialize(bs);
            Difficulty = (MapModes)bs.GetByte();
            WaveNumber = bs.GetInt32();
            KillAmount = bs.GetInt32();
        }
    }
}
