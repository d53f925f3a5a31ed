/*
 * Holds a stage task's type and value, and writes a list of tasks as a count followed by each
 * task's bytes, each starting with its type byte. On read, the list helper takes that type byte
 * first. It uses the byte to build either a KillXEnemiesWithYHeroTask or a plain StageTask, which
 * then reads only the rest of its fields.
 */
using System.Collections.Generic;

namespace LegendaryLibrary.Models.General.MapData.Tasks
{
    public class StageTask : IStreamable
    {
        public StageTask()
        {
        }

        public StageTask(ByteStream bs)
        {
            Deserialize(bs);
        }

        public TaskTypes TaskType { get; set; }
        public int Value { get; set; }

        public virtual byte[] Serialize()
        {
            var bs = new ByteStream();
            bs.AddByte((byte) TaskType);
            bs.AddInt32(Value);
            return bs.ToArray();
        }

        /// <summary>
        /// Reads only the value. The type byte is read by DeserializeStageTaskList, which sets
        /// TaskType afterwards.
        /// </summary>
        public virtual void Deserialize(ByteStream bs)
        {
            Value = bs.GetInt32();
        }

        public static byte[] SerializeStageTaskList(List<StageTask> list)
        {
            var bs = new ByteStream();
            bs.AddInt32(list.Count);
            foreach (var stageTask in list)
            {
                bs.AddBytes(stageTask.Serialize());
            }
            return bs.ToArray();
        }

        public static List<StageTask> DeserializeStageTaskList(ByteStream bs)
        {
            var list = new List<StageTask>();
            var length = bs.GetInt32();
            for (var i = 0; i < length; i++)
            {
                var taskType = (TaskTypes) bs.GetByte();
                if (taskType == TaskTypes.KillXEnemiesWithYHero)
                {
                    var task = new KillXEnemiesWithYHeroTask(bs);
                    task.TaskType = taskType;
                    list.Add(task);
                }
                else
                {
                    var task = new StageTask(bs);
                    task.TaskType = taskType;
                    list.Add(task);
                }
            }
            return list;
        }
    }
}
