/*
 * Describes one playable stage: its identity and text, map type, waves, droppable item types,
 * difficulty, rewards, tasks and an estimated duration. Serialize writes these in one fixed order.
 * Waves and droppable types are each prefixed by a count, and tasks are handed to the StageTask
 * list helpers. Deserialize reads the same order back, and DeserializeDictionary reads a count
 * followed by Int32 key/stage pairs.
 */
using System.Collections.Generic;
using LegendaryLibrary.Models.General.ItemData;
using LegendaryLibrary.Models.General.MapData.Tasks;

namespace LegendaryLibrary.Models.General.MapData
{
    public class Stage : IStreamable
    {
        public Stage(ByteStream bs)
        {
            Deserialize(bs);
        }

        public int MapId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public MapTypes MapType { get; set; }
        public List<Wave> Waves { get; set; }

        public List<ItemTypes> DroppableItemTypes { get; set; }
        public MapModes Difficulty { get; set; }
        public int BaseExperienceReward { get; set; }
        public int DropItemSetId { get; set; }
        public List<StageTask> Tasks { get; set; }
        public int EstimatedDuration { get; set; }

        public byte[] Serialize()
        {
            var bs = new ByteStream();

            bs.AddInt32(MapId);
            bs.AddString(Name);
            bs.AddString(Description);
            bs.AddByte((byte) MapType);
            bs.AddInt32(Waves.Count);
            foreach (var wave in Waves)
            {
                bs.AddBytes(wave.Serialize());
            }
            // Droppable types are written as a count and then one byte per type.
            bs.AddInt32(DroppableItemTypes.Count);
            foreach (var item in DroppableItemTypes)
            {
                bs.AddByte((byte) item);
            }
            bs.AddByte((byte)Difficulty);
            bs.AddInt32(BaseExperienceReward);
            bs.AddInt32(DropItemSetId);
            // Tasks use the StageTask list format, so a task of a derived type is rebuilt as that
            // type on read.
            bs.AddBytes(StageTask.SerializeStageTaskList(Tasks));
            bs.AddInt32(EstimatedDuration);
            return bs.ToArray();
        }

        public void Deserialize(ByteStream bs)
        {
            // A failed read is passed on to the caller, so no half-filled stage is returned.
            try
            {
                MapId = bs.GetInt32();
                Name = bs.GetString();
                Description = bs.GetString();
                MapType = (MapTypes) bs.GetByte();
                var waveCount = bs.GetInt32();
                Waves = new List<Wave>();
                for (var i = 0; i < waveCount; i++)
                {
                    // Each wave is built with the parameterless constructor and then filled by
                    // Deserialize, which reads the wave's bytes from the shared stream.
                    var wave = new Wave();
                    wave.Deserialize(bs);
                    Waves.Add(wave);
                }
                var itemSize = bs.GetInt32();
                DroppableItemTypes = new List<ItemTypes>();
                for (var i = 0; i < itemSize; i++)
                {
                    DroppableItemTypes.Add((ItemTypes) bs.GetByte());
                }
                Difficulty = (MapModes) bs.GetByte();
                BaseExperienceReward = bs.GetInt32();
                DropItemSetId = bs.GetInt32();
                Tasks = StageTask.DeserializeStageTaskList(bs);
                EstimatedDuration = bs.GetInt32();
            }
            catch
            {
                throw;
            }
        }

        public static Dictionary<int, Stage> DeserializeDictionary(ByteStream bs)
        {
            var dictionary = new Dictionary<int, Stage>();
            var length = bs.GetInt32();
            for (var i = 0; i < length; i++)
            {
                // A stage key repeated in the stream makes Add throw. The key is read separately
                // from the MapId inside the stage.
                dictionary.Add(bs.GetInt32(), new Stage(bs));
            }
            return dictionary;
        }
    }
}
