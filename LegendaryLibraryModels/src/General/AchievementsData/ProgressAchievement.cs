/*
 * Carries the conditions of a stage or map progress goal and writes them after the BaseAchievement
 * bytes. Serialize builds a new stream from base.Serialize followed by six single bytes.
 * Deserialize reads the base fields and then those six bytes in the same order. A field added here
 * must go in the same place in both methods, or every later byte is read into the wrong property.
 */
using LegendaryLibrary.Models.General.CharacterData;
using LegendaryLibrary.Models.General.MapData;

namespace LegendaryLibrary.Models.General.AchievementsData
{
    /// <summary>
    /// Stage and map goal: sub-type, mode, map, result, streak and hero, one byte each after the common fields.
    /// The common BaseAchievement fields come first, in both directions.
    /// </summary>
    public class ProgressAchievement : BaseAchievement
    {
        public ProgressAchievement()
        {
        }

        /// <summary>
        /// Reads the base fields and then this class's own fields, starting at the stream's current
        /// position.
        /// </summary>
        public ProgressAchievement(ByteStream bs)
        {
            Deserialize(bs);
        }

        public ProgressAchievementSubType ProgressAchievementSubType { get; set; }
        public MapModes Difficulty { get; set; }
        public MapTypes MapType { get; set; }
        public StageResultType StageResultType { get; set; }
        public StageResultSubType StageResultSubType { get; set; }
        public CharacterTypes CharacterType { get; set; }

        public override byte[] Serialize()
        {
            var bs = new ByteStream();
            // The base bytes go first because Deserialize calls base.Deserialize before its own
            // reads.
            bs.AddBytes(base.Serialize());
            bs.AddByte((byte)ProgressAchievementSubType);
            bs.AddByte((byte)Difficulty);
            bs.AddByte((byte)MapType);
            bs.AddByte((byte)StageResultType);
            bs.AddByte((byte)StageResultSubType);
            bs.AddByte((byte)CharacterType);
            return bs.ToArray();
        }

        public override void Deserialize(ByteStream bs)
        {
            base.Deserialize(bs);
            // Each byte is cast back to its enum with no range check, so an unknown byte becomes
            // an unnamed enum value rather than an error.
            ProgressAchievementSubType = (ProgressAchievementSubType)bs.GetByte();
            Difficulty = (MapModes)bs.GetByte();
            MapType = (MapTypes)bs.GetByte();
            StageResultType = (StageResultType)bs.GetByte();
            StageResultSubType = (StageResultSubType)bs.GetByte();
            CharacterType = (CharacterTypes)bs.GetByte();
        }
    }
}
