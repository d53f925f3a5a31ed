/*
 * Describes one upgrade step (level, name, gear keyed by item type, and price) and converts it to
 * and from ByteStream. Both directions use the same field order, and Character holds these objects
 * in its Upgrades map.
 */
using System.Collections.Generic;
using LegendaryLibrary.Models.Documents.User;
using LegendaryLibrary.Models.General.ItemData;

namespace LegendaryLibrary.Models.General.CharacterData
{
    public class CharacterUpgrade : IStreamable
    {
        /// <summary>
        /// The only constructor reads from a stream, so every upgrade is built from serialized
        /// data.
        /// </summary>
        public CharacterUpgrade(ByteStream bs)
        {
            Deserialize(bs);
        }

        public int Level { get; set; }

        public string Name { get; set; }

        public Dictionary<ItemTypes, UserItem> Gear { get; set; }

        public Price Price { get; set; }

        public byte[] Serialize()
        {
            var bs = new ByteStream();
            bs.AddInt32(Level);
            bs.AddString(Name);

            bs.AddInt32(Gear.Count);
            foreach (var kv in Gear)
            {
                bs.AddByte((byte)kv.Key);
                bs.AddBytes(kv.Value.Serialize());
            }

            bs.AddBytes(Price.Serialize());
            return bs.ToArray();
        }

        public void Deserialize(ByteStream bs)
        {
            // A failed read is passed on to the caller, as in Character.
            try
            {
                Level = bs.GetInt32();
                Name = bs.GetString();

                int count = bs.GetInt32();
                // Gear is created after the count is read but before any entry is added. A
                // repeated key makes Add throw.
                Gear = new Dictionary<ItemTypes, UserItem>();
                for (int i = 0; i < count; i++)
                {
                    Gear.Add((ItemTypes)bs.GetByte(), new UserItem(bs));
                }

                Price = new Price(bs);
            }
            catch
            {
                throw;
            }
        }
    }
}
