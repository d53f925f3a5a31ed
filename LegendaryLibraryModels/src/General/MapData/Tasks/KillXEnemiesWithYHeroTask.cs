/*
 * A stage task that also names a hero. It writes the task type byte, the Int32 value and then the
 * hero byte.
 */
using LegendaryLibrary.Models.General.CharacterData;

namespace LegendaryLibrary.Models.General.MapData.Tasks
{
    public class KillXEnemiesWithYHeroTask : StageTask
    {
        public CharacterTypes Hero;
        public KillXEnemiesWithYHeroTask(ByteStream bs)
        {
            TaskType = TaskTypes.KillXEnemiesWithYHero;
            Deserialize(bs);
        }

        public override sealed byte[] Serialize()
        {
            var bs = new ByteStream();
            bs.AddByte((byte) TaskType);
            bs.AddInt32(Value);
            bs.AddByte((byte) Hero);
            return bs.ToArray();
        }

        public override sealed void Deserialize(ByteStream bs)
        {
            // Does not read the type byte, because the list reader consumes it before choosing
            // this class.
            Value = bs.GetInt32();
            Hero = (CharacterTypes) bs.GetByte();
        }
    }
}
