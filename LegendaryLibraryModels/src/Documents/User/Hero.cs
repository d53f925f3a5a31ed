namespace LegendaryLibrary.Models.Documents.User
{
    using System.Collections.Generic;
    using General;
    using General.CharacterData;
    using General.ItemData;

    /// <summary>
    /// User character (hero)
    /// </summary>
    public class Hero : IStreamable
    {
        /// <summary>
        /// Character information
        /// </summary>
        public Character Character { get; set; }

        /// <summary>
        /// The level 1 instance of the character
        /// </summary>
        public int CharacterId { get; set; }

        /// <summary>
        /// The user given name
        /// </summary>
        public string CustomName { get; set; }

        /// <summary>
        /// Current level of the hero
        /// </summary>
        public int Level { get; set; }

        /// <summary>
        /// Current experience
        /// </summary>
        public int Experience { get; set; }

        /// <summary>
        /// Is this Hero on the user's party? Heroes can be user initiated on-demand or added/removed from the timed online PvP queue directly
        /// </summary>
        public bool IsOnParty { get; set; }

        /// <summary>
        /// The collection of gear for this hero, empty slots will not have an entry
        /// </summary>
        public Dictionary<ItemTypes, UserItem> Gear { get; set; }

        /// <summary>
        /// The user's character stats before the stat is multiplied by the level
        /// </summary>
        public Stat CharacterStats { get; set; }

        /// <summary>
        /// Current applied character stat
        /// </summary>
        public Stat FinalCharacterStats { get; set; }

        /// <summary>
        /// Collection of previously user allocated Lifebar screen skill points
        /// </summary>
        public Dictionary<int, int> SpentSkillPoints { get; set; }

        /// <summary>
        /// Available free, unused skill points to allocate from this character
        /// </summary>
        public int UnspentSkillPoints { get; set; }

        /// <summary>
        /// Personal inventory
        /// </summary>
        public Dictionary<int, UserItem> Inventory { get; set; }

        /// <summary>
        /// How many times the user has purchased Skill Point resetting in Lifebar screen
        /// </summary>
        public int SkillResetCount { get; set; }

        /// <summary>
        /// Constructor that deserializes the given ByteStream
        /// </summary>
        /// <param name="bs"></param>
        public Hero(ByteStream bs)
        {
            Deserialize(bs);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="character">The base character to derive values from</param>
        /// <param name="name">Given name</param>
        public Hero(Character character, string name)
        {
            CharacterId = character.CharacterId;
            CustomName = name;
            Level = 1;
            Experience = 0;
            IsOnParty = false;
            Gear = new Dictionary<ItemTypes, UserItem>();  // Do NOT add default empty slots as null entries
            CharacterStats = character.BaseCharacterStats;
            // Serialize never writes FinalCharacterStats, so it is null here and also on a hero
            // read from a stream.
            FinalCharacterStats = null;
            // The single entry maps the character's own id to 1 spent point.
            SpentSkillPoints = new Dictionary<int, int> { { character.CharacterId, 1 } };
            UnspentSkillPoints = 0;
            Inventory = new Dictionary<int, UserItem>();
            SkillResetCount = 0;
        }

        /// <inheritdoc />
        public byte[] Serialize()
        {
            // The first six fields use the same layout as HeroSummary, so a HeroSummary can read
            // the front of a serialized hero.
            var bs = new ByteStream();

            bs.AddInt32(CharacterId);
            bs.AddString(CustomName);
            bs.AddInt32(Level);
            bs.AddInt32(Experience);
            bs.AddBoolean(IsOnParty);
            // A null Gear or Inventory is replaced, kept on this object, and goes out as a zero
            // count.
            if (Gear == null)
                Gear = new Dictionary<ItemTypes, UserItem>();
            bs.AddInt32(Gear.Count);  // One set of entries per the count of occupied gear spot
            foreach (var gear in Gear)
            {
                // Each gear entry is a one-byte slot key followed by the item's own bytes, so
                // ItemTypes values must fit in a byte.
                bs.AddByte((byte)gear.Key);
                bs.AddBytes(gear.Value.Serialize());
            }
            bs.AddBytes(CharacterStats.Serialize());
            bs.AddInt32(SpentSkillPoints.Count);
            foreach (var spentPoints in SpentSkillPoints)
            {
                bs.AddInt32(spentPoints.Key);
                bs.AddInt32(spentPoints.Value);
            }
            bs.AddInt32(UnspentSkillPoints);
            if (Inventory == null)
                Inventory = new Dictionary<int, UserItem>();
            bs.AddInt32(Inventory.Count);
            foreach (var pair in Inventory)
            {
                bs.AddInt32(pair.Key);
                bs.AddBytes(pair.Value.Serialize());
            }
            bs.AddInt32(SkillResetCount);

            return bs.ToArray();
        }

        /// <inheritdoc />
        public void Deserialize(ByteStream bs)
        {
            // Collections are rebuilt before reading so a reused instance does not mix old and new
            // entries.
            Gear = new Dictionary<ItemTypes, UserItem>();
            SpentSkillPoints = new Dictionary<int, int>();
            Inventory = new Dictionary<int, UserItem>();

            // A failed read is passed on to the caller, so no half-filled hero is returned.
            try
            {
                CharacterId = bs.GetInt32();
                CustomName = bs.GetString();
                Level = bs.GetInt32();
                Experience = bs.GetInt32();
                IsOnParty = bs.GetBoolean();

                var gearCount = bs.GetInt32();
                for (int i = 0; i < gearCount; ++i)
                {
                    // Dictionary.Add throws on a repeated key, so a stream with the same slot
                    // twice fails rather than overwriting.
                    Gear.Add((ItemTypes)bs.GetByte(), new UserItem(bs));
                }

                CharacterStats = new Stat(bs);

                var spentCount = bs.GetInt32();
                for (int i = 0; i < spentCount; ++i)
                {
                    // C# evaluates arguments left to right, so the key is read before its value,
                    // matching the write order.
                    SpentSkillPoints.Add(bs.GetInt32(), bs.GetInt32());
                }
                UnspentSkillPoints = bs.GetInt32();

                var inventoryCount = bs.GetInt32();
                for (int i = 0; i < inventoryCount; ++i)
                {
                    Inventory.Add(bs.GetInt32(), new UserItem(bs));
                }

                SkillResetCount = bs.GetInt32();
            }
            catch { throw; }
        }
        /// <summary>
        /// Serialize the heroes to a bytestream
        /// </summary>
        public static byte[] SerializeDictionary(Dictionary<int, Hero> dictionary)
        {
            // Layout: Int32 count, then for each entry an Int32 key followed by the hero's bytes.
            var bs = new ByteStream();

            bs.AddInt32(dictionary.Count);
            foreach (var pair in dictionary)
            {
                bs.AddInt32(pair.Key);
                bs.AddBytes(pair.Value.Serialize());
            }

            return bs.ToArray();
        }

        /// <summary>
        /// Deserialize to a dictionary of heroes by key
        /// </summary>
        public static Dictionary<int, Hero> DeserializeDictionary(ByteStream bs)
        {
            var dict = new Dictionary<int, Hero>();

            var count = bs.GetInt32();
            for (int i = 0; i < count; ++i)
            {
                var key = bs.GetInt32();
                dict.Add(key, new Hero(bs));
            }

            return dict;
        }

        /// <summary>
        /// Deserializes to a dictionary of hero dictionaries by string key
        /// </summary>
        public static Dictionary<string, Dictionary<int, Hero>> DeserializeDictionaryCollection(ByteStream bs)
        {
            // Expects an Int32 count, then for each entry a string key followed by a dictionary in
            // SerializeDictionary's layout. A repeated string key throws.
            var returnDict = new Dictionary<string, Dictionary<int, Hero>>();

            var count = bs.GetInt32();
            for (int i = 0; i < count; ++i)
            {
                returnDict.Add(bs.GetString(), DeserializeDictionary(bs));
            }

            return returnDict;
        }
    }
}
