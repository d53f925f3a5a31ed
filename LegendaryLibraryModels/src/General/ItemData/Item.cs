/*
 * Describes one item: its identity, text, owner character type, drop rate, type, armor set, level,
 * price, stats and class. It converts the item to and from a ByteStream in one fixed order,
 * sending enums as single bytes and letting the nested Price and Stat blocks write their own
 * bytes. DeserializeDictionary reads a count followed by id/item pairs.
 */
using System.Collections.Generic;
using LegendaryLibrary.Models.General.CharacterData;

namespace LegendaryLibrary.Models.General.ItemData
{
    public class Item : IStreamable
    {
        public Item(ByteStream bs)
        {
            Deserialize(bs);
        }

        public int ItemId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public CharacterTypes CharacterType { get; set; }
        public float DropRate { get; set; }
        public ItemTypes ItemType { get; set; }
        public int ArmorSetId { get; set; }
        public int Level { get; set; }
        public Price Price { get; set; }
        public Stat ItemStats { get; set; }
        public ItemClasses ItemClass { get; set; }

        public byte[] Serialize()
        {
            var bs = new ByteStream();
            bs.AddInt32(ItemId);
            bs.AddString(Name);
            bs.AddString(Description);
            // Enum values travel as one byte, so CharacterTypes, ItemTypes and ItemClasses values
            // must fit in a byte to round-trip.
            bs.AddByte((byte) CharacterType);
            bs.AddFloat(DropRate);
            bs.AddByte((byte) ItemType);
            bs.AddInt32(ArmorSetId);
            bs.AddInt32(Level);
            bs.AddBytes(Price.Serialize());
            bs.AddBytes(ItemStats.Serialize());
            bs.AddByte((byte)ItemClass);
            return bs.ToArray();
        }

        public void Deserialize(ByteStream bs)
        {
            // A failed read is passed on to the caller, so no half-filled item is returned.
            try
            {
                ItemId = bs.GetInt32();
                Name = bs.GetString();
                Description = bs.GetString();
                CharacterType = (CharacterTypes) bs.GetByte();
                DropRate = bs.GetFloat();
                ItemType = (ItemTypes) bs.GetByte();
                ArmorSetId = bs.GetInt32();
                Level = bs.GetInt32();
                Price = new Price(bs);
                ItemStats = new Stat(bs);
                ItemClass = (ItemClasses)bs.GetByte();
            }
            catch
            {
                throw;
            }
        }

        public static Dictionary<int, Item> DeserializeDictionary(ByteStream bs)
        {
            var dictionary = new Dictionary<int, Item>();
            var length = bs.GetInt32();
            for (int i = 0; i < length; i++)
            {
                // Each entry is an Int32 key followed by the item's bytes. This key is read
                // separately from the ItemId inside the item, and a repeated key makes Add throw.
                dictionary.Add(bs.GetInt32(), new Item(bs));
            }
            return dictionary;
        }
    }
}
