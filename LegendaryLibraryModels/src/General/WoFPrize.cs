/*
 * One wheel prize, stored as a byte type and two 16-bit numbers. Static helpers turn a dictionary
 * of prizes keyed by int into a count-prefixed byte layout and back.
 */
using System.Collections.Generic;

namespace LegendaryLibrary.Models.General {
    public class WoFPrize : IStreamable {
        public WoFPrize(ByteStream bs)
        {
            this.Deserialize(bs);
        }

        public WoFPrizeTypes Type { get; set; }
        /// <summary>
        /// Amount and Point are Int16, so each can range from -32768 to 32767.
        /// </summary>
        public short Amount { get; set; }
        public short Point { get; set; }

        public byte[] Serialize()
        {
            ByteStream bs = new ByteStream();
            bs.AddByte((byte)this.Type);
            bs.AddInt16(this.Amount);
            bs.AddInt16(this.Point);
            return bs.ToArray();
        }

        public void Deserialize(ByteStream bs)
        {
            this.Type = (WoFPrizeTypes)bs.GetByte();
            this.Amount = bs.GetInt16();
            this.Point = bs.GetInt16();
        }

        /// <summary>
        /// The layout is an Int32 count, then for each entry an Int32 key and the prize's bytes,
        /// the order DeserializeDictionary reads. The dictionary must not be null.
        /// </summary>
        public static byte[] SerializeDictionary(Dictionary<int, WoFPrize> dictionary)
        {
            ByteStream bs = new ByteStream();
            bs.AddInt32(dictionary.Count);

            foreach (KeyValuePair<int, WoFPrize> dic in dictionary) {
                bs.AddInt32(dic.Key);
                bs.AddBytes(dic.Value.Serialize());
            }

            return bs.ToArray();
        }
        public static Dictionary<int, WoFPrize> DeserializeDictionary(ByteStream bs)
        {
            Dictionary<int, WoFPrize> dictionary = new Dictionary<int, WoFPrize>();
            int count = bs.GetInt32();
            for (int i = 0; i < count; ++i) {
                int key = bs.GetInt32();
                // Add throws ArgumentException on a repeated key. A count of 0 or less returns an
                // empty dictionary.
                dictionary.Add(key, new WoFPrize(bs));
            }
            return dictionary;
        }
    }
}
