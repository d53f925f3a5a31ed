/*
 * Holds three Int32 settings, which start at 0, 0 and 240 when built empty, and writes or reads
 * them as three consecutive Int32 values in the order MinRequiredMapId, Priority, CoolDown.
 * Serialize and Deserialize must keep that order identical.
 */
namespace LegendaryLibrary.Models.General.AdSalesData
{
    public class VideoSettings : IStreamable
    {
        public VideoSettings()
        {
            MinRequiredMapId = 0;
            Priority = 0;
            CoolDown = 240;
        }

        public VideoSettings(ByteStream bs)
        {
            Deserialize(bs);
        }

        public int MinRequiredMapId { get; set; }
        public int Priority { get; set; }
        public int CoolDown { get; set; }

        public byte[] Serialize()
        {
            var bs = new ByteStream();
            bs.AddInt32(MinRequiredMapId);
            bs.AddInt32(Priority);
            bs.AddInt32(CoolDown);
            return bs.ToArray();
        }

        public void Deserialize(ByteStream bs)
        {
            MinRequiredMapId = bs.GetInt32();
            Priority = bs.GetInt32();
            CoolDown = bs.GetInt32();
        }
    }
}
