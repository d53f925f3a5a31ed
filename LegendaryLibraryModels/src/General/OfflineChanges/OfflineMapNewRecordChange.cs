/*
 * Records a new map score set while offline, written as the map id, the map mode cast to a single
 * byte, and the score. OfflineChange.DeserializeList builds it through the stream constructor once
 * it has read the type byte.
 */
using LegendaryLibrary.Models.General.MapData;

namespace LegendaryLibrary.Models.General.OfflineChanges
{
    public class OfflineMapNewRecordChange : OfflineChange
    {
        public int MapId { get; set; }
        public MapModes MapMode { get; set; }
        public int Score { get; set; }

        public OfflineMapNewRecordChange()
        {
            ChangeType = OfflineChangeTypes.MapNewRecord;
        }

        public OfflineMapNewRecordChange(ByteStream bs)
        {
            ChangeType = OfflineChangeTypes.MapNewRecord;
            Deserialize(bs);
        }

        public override byte[] Serialize()
        {
            var bs = new ByteStream();
            bs.AddInt32(MapId);
            // The write order int, byte, int must match Deserialize exactly, or every later field
            // in the stream is misread.
            bs.AddByte((byte)MapMode);
            bs.AddInt32(Score);
            return bs.ToArray();
        }

        public override void Deserialize(ByteStream bs)
        {
            try
            {
                MapId = bs.GetInt32();
                MapMode = (MapModes)bs.GetByte();
                Score = bs.GetInt32();
            }
            catch
            {
                throw;
            }
        }
    }
}
