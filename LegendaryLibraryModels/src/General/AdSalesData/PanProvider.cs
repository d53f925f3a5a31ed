/*
 * Describes one provider as a byte-sized id plus a map from int keys to lists of PanDependency,
 * and converts it to and from ByteStream. Serialize writes the id and then the map, and
 * Deserialize reads them back in that same order. The static list and dictionary helpers put an
 * Int32 count before their entries, so a reader knows how many to consume.
 */
using System.Collections.Generic;
using LegendaryLibrary.Models.General.AdSalesData.Enums;

namespace LegendaryLibrary.Models.General.AdSalesData
{
    public class PanProvider
    {
        public PanProvider(ByteStream bs)
        {
            Deserialize(bs);
        }

        public ProviderIds ProviderId { get; set; }

        /// <summary>
        /// Public field, not a property. It must be non-null before Serialize, because
        /// SerializeDictionary reads its Count.
        /// </summary>
        public Dictionary<int, List<PanDependency>> Priority;

        public byte[] Serialize()
        {
            var bs = new ByteStream();
            // Written as a single byte, so a ProviderId only round-trips if its value fits in
            // 0–255.
            bs.AddByte((byte) ProviderId);
            bs.AddBytes(SerializeDictionary(Priority));
            return bs.ToArray();
        }

        public void Deserialize(ByteStream bs)
        {
            ProviderId = (ProviderIds) bs.GetByte();
            Priority = DeserializeDictionary(bs);
        }

        public static byte[] SerializeList(List<PanProvider> list)
        {
            var bs = new ByteStream();
            bs.AddInt32(list.Count);
            foreach (var d in list)
            {
                bs.AddBytes(d.Serialize());
            }
            return bs.ToArray();
        }

        public static List<PanProvider> DeserializeList(ByteStream bs)
        {
            List<PanProvider> list = new List<PanProvider>();
            int count = bs.GetInt32();
            for (int i = 0; i < count; i++)
            {
                list.Add(new PanProvider(bs));
            }
            return list;
        }

        /// <summary>
        /// Layout: an Int32 count, then for each entry an Int32 key followed by the PanDependency
        /// list bytes. For example, {3: [a, b]} gives count 1, key 3, then SerializeList of a and
        /// b.
        /// </summary>
        public static byte[] SerializeDictionary(Dictionary<int, List<PanDependency>> dictionary)
        {
            var bs = new ByteStream();
            bs.AddInt32(dictionary.Count);
            foreach (var pair in dictionary)
            {
                bs.AddInt32(pair.Key);
                bs.AddBytes(PanDependency.SerializeList(pair.Value));
            }
            return bs.ToArray();
        }

        public static Dictionary<int, List<PanDependency>> DeserializeDictionary(ByteStream bs)
        {
            var dictionary = new Dictionary<int, List<PanDependency>>();
            int count = bs.GetInt32();
            for (int i = 0; i < count; i++)
            {
                // Dictionary.Add throws on a repeated key, so a stream that holds the same key
                // twice fails here.
                dictionary.Add(bs.GetInt32(), PanDependency.DeserializeList(bs));
            }
            return dictionary;
        }
    }
}
