/*
 * Extends Character with a race, a class and a threat value, but uses its own shorter layout: id,
 * name, type, the race and class bytes, stats, the skill map and a float. This layout has no gear,
 * price or upgrades. Its Serialize and Deserialize hide the base ones with new, so the layout used
 * depends on the static type of the reference they are called through.
 */
using LegendaryLibrary.Models.General.SkillData;

namespace LegendaryLibrary.Models.General.CharacterData
{
    public class Enemy : Character
    {
        /// <summary>
        /// The empty Character constructor runs first, and then this class's Deserialize runs,
        /// because the call binds to the hiding method declared here.
        /// </summary>
        public Enemy(ByteStream bs)
        {
            Deserialize(bs);
        }

        public enum AIRaces : byte
        {
            Bandit = 1, Undead = 2, Golem = 3, Yeti = 4, Werewolf = 5,
            Beast = 6, Humanoid = 7, Reptile = 8, Plant = 9, Human = 10, Orc = 11, Elves = 12, Demon = 13,
            /// <summary>
            /// Elf is an alias with the same value as Elves, so a byte of 12 read from the stream
            /// equals both names.
            /// </summary>
            Elf = Elves
        }

        public enum AIClasses : byte
        {
            Warrior = 1, Shooter = 2, Mage = 3, Elite = 4, Boss = 5, Archer = 6, Priest = 7, Commander = 8
        }

        public AIRaces Race { get; set; }
        public AIClasses Class { get; set; }

        public float ThreatValue { get; set; }

        new public byte[] Serialize()
        {
            var bs = new ByteStream();
            bs.AddInt32(CharacterId);
            bs.AddString(Name);
            bs.AddByte((byte)CharacterType);
            bs.AddByte((byte)Race);
            bs.AddByte((byte)Class);

            bs.AddBytes(BaseCharacterStats.Serialize());

            bs.AddInt32(CharacterSkills.Count);
            foreach (var kv in CharacterSkills)
            {
                bs.AddInt32(kv.Key);
                bs.AddBytes(kv.Value.Serialize());
            }

            bs.AddFloat(ThreatValue);

            return bs.ToArray();
        }

        /// <summary>
        /// BaseGear, Price and Upgrades are not read here, so they keep the null left by the base
        /// constructor.
        /// </summary>
        new public void Deserialize(ByteStream bs)
        {
            CharacterId = bs.GetInt32();
            Name = bs.GetString();
            CharacterType = (CharacterTypes)bs.GetByte();
            Race = (AIRaces)bs.GetByte();
            Class = (AIClasses)bs.GetByte();

            BaseCharacterStats = new Stat(bs);

            CharacterSkills = new System.Collections.Generic.Dictionary<int, Skill>();
            int count = bs.GetInt32();
            for (int i = 0; i < count; i++)
            {
                CharacterSkills.Add(bs.GetInt32(), new Skill(bs));
            }

            ThreatValue = bs.GetFloat();
        }

        public static byte[] SerializeDictionary(System.Collections.Generic.Dictionary<int, Enemy> dictionary)
        {
            var bs = new ByteStream();
            bs.AddInt32(dictionary.Count);
            foreach (var pair in dictionary)
            {
                bs.AddInt32(pair.Key);
                // pair.Value is typed Enemy, so this call uses Enemy's layout, not Character's.
                bs.AddBytes(pair.Value.Serialize());
            }
            return bs.ToArray();
        }

        public static System.Collections.Generic.Dictionary<int, Enemy> DeserializeDictionary(ByteStream bs)
        {
            var dictionary = new System.Collections.Generic.Dictionary<int, Enemy>();
            int count = bs.GetInt32();
            for (int i = 0; i < count; i++)
            {
                dictionary.Add(bs.GetInt32(), new Enemy(bs));
            }
            return dictionary;
        }
    }
}
