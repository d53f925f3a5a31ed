/*
 * Defines a character record made of scalar fields, a stat block, three keyed collections and a
 * price, and converts it to and from one ByteStream layout. Serialize and Deserialize walk the
 * fields in the same fixed order, and each collection is prefixed by an Int32 count. Each nested
 * type (Stat, UserItem, Skill, Price, CharacterUpgrade) writes and reads its own part of the
 * shared stream. SerializeDictionary and DeserializeDictionary store many characters as a count
 * followed by key and character pairs.
 */
using System.Collections.Generic;
using LegendaryLibrary.Models.Documents.User;
using LegendaryLibrary.Models.General.ItemData;
using LegendaryLibrary.Models.General.SkillData;

namespace LegendaryLibrary.Models.General.CharacterData
{
    public class Character : IStreamable
    {
        /// <summary>
        /// Leaves every collection and nested object null, so Serialize cannot run until they are
        /// all assigned.
        /// </summary>
        public Character()
        {
        }

        public Character(ByteStream bs)
        {
            Deserialize(bs);
        }

        public int CharacterId { get; set; }

        public string Name { get; set; }

        public CharacterTypes CharacterType { get; set; }

        public Stat BaseCharacterStats { get; set; }

        public Dictionary<ItemTypes, UserItem> BaseGear { get; set; }

        public Dictionary<int, Skill> CharacterSkills { get; set; }

        public Price Price { get; set; }

        public Dictionary<int, CharacterUpgrade> Upgrades { get; set; }

        public byte[] Serialize()
        {
            var bs = new ByteStream();
            bs.AddInt32(CharacterId);
            bs.AddString(Name);
            // CharacterType is stored as one byte, so values above 255 would not survive the round
            // trip.
            bs.AddByte((byte)CharacterType);

            bs.AddBytes(BaseCharacterStats.Serialize());

            // Gear keys are ItemTypes written as single bytes, unlike the Int32 keys of the skill
            // and upgrade maps.
            bs.AddInt32(BaseGear.Count);
            foreach (var kv in BaseGear)
            {
                bs.AddByte((byte)kv.Key);
                bs.AddBytes(kv.Value.Serialize());
            }

            bs.AddInt32(CharacterSkills.Count);
            foreach (var kv in CharacterSkills)
            {
                bs.AddInt32(kv.Key);
                bs.AddBytes(kv.Value.Serialize());
            }

            bs.AddBytes(Price.Serialize());

            bs.AddInt32(Upgrades.Count);
            foreach (var kv in Upgrades)
            {
                bs.AddInt32(kv.Key);
                bs.AddBytes(kv.Value.Serialize());
            }
            return bs.ToArray();
        }

        /// <summary>
        /// Reads each field in the order Serialize writes it. Nested constructors such as new
        /// Stat(bs) consume their own bytes, so the shared stream must sit exactly at the next
        /// field between calls.
        /// </summary>
        public void Deserialize(ByteStream bs)
        {
            // A failed read is passed on to the caller, so no half-filled character is returned.
            try
            {
                // Collections are created before any read.
                BaseGear = new Dictionary<ItemTypes, UserItem>();
                CharacterSkills = new Dictionary<int, Skill>();
                Upgrades = new Dictionary<int, CharacterUpgrade>();

                CharacterId = bs.GetInt32();
                Name = bs.GetString();
                CharacterType = (CharacterTypes)bs.GetByte();

                BaseCharacterStats = new Stat(bs);
                int count = bs.GetInt32();
                for (int i = 0; i < count; i++)
                {
                    // Add throws on a repeated gear key, and that exception ends the whole read.
                    BaseGear.Add((ItemTypes)bs.GetByte(), new UserItem(bs));
                }

                count = bs.GetInt32();
                for (int i = 0; i < count; i++)
                {
                    CharacterSkills.Add(bs.GetInt32(), new Skill(bs));
                }

                Price = new Price(bs);

                count = bs.GetInt32();
                for (int i = 0; i < count; i++)
                {
                    Upgrades.Add(bs.GetInt32(), new CharacterUpgrade(bs));
                }
            }
            catch
            {
                throw;
            }
        }

        public static byte[] SerializeDictionary(Dictionary<int, Character> dictionary)
        {
            var bs = new ByteStream(1024 * 20);
            bs.AddInt32(dictionary.Count);
            foreach (var pair in dictionary)
            {
                bs.AddInt32(pair.Key);
                bs.AddBytes(pair.Value.Serialize());
            }
            return bs.ToArray();
        }

        public static Dictionary<int, Character> DeserializeDictionary(ByteStream bs)
        {
            var dictionary = new Dictionary<int, Character>();
            int count = bs.GetInt32();
            for (int i = 0; i < count; i++)
            {
                // The outer key is stored separately from the character's own CharacterId, and
                // nothing here requires the two to match.
                dictionary.Add(bs.GetInt32(), new Character(bs));
            }
            return dictionary;
        }
    }
}
