/*
 * Pairs a language with a device type as one target of an ad rule. One dependency is written as
 * its string then one byte, and a list as an Int32 count followed by each dependency in order.
 * Lists are read back by constructing each item from the stream, so each item advances it past its
 * own bytes.
 */
using System.Collections.Generic;

namespace LegendaryLibrary.Models.General.AdSalesData
{
    /// <summary>
    /// Who an ad rule is for: a language and a device type. The layout is the language string
    /// followed by the device type byte.
    /// </summary>
    public class PanDependency : IStreamable
    {
        public PanDependency(string language, DeviceTypes deviceType)
        {
            Language = language;
            DeviceType = deviceType;
        }

        public PanDependency(ByteStream bs)
        {
            Deserialize(bs);
        }

        public string Language { get; set; }

        public DeviceTypes DeviceType { get; set; }

        public byte[] Serialize()
        {
            var bs = new ByteStream();
            bs.AddString(Language);
            bs.AddByte((byte)DeviceType);
            return bs.ToArray();
        }

        public void Deserialize(ByteStream bs)
        {
            Language = bs.GetString();
            DeviceType = (DeviceTypes)bs.GetByte();
        }

        /// <summary>
        /// An empty list writes only the count 0, which DeserializeList reads back as an empty
        /// list.
        /// </summary>
        public static byte[] SerializeList(List<PanDependency> list)
        {
            var bs = new ByteStream();
            bs.AddInt32(list.Count);
            foreach (var d in list)
            {
                bs.AddBytes(d.Serialize());
            }
            return bs.ToArray();
        }

        public static List<PanDependency> DeserializeList(ByteStream bs)
        {
            var list = new List<PanDependency>();
            int count = bs.GetInt32();
            for (int i = 0; i < count; i++)
            {
                // The constructor reads this item's string and byte, leaving the stream at the
                // next item.
                list.Add(new PanDependency(bs));
            }
            return list;
        }
    }
}
