namespace LegendaryLibrary.Models.Documents.User
{
    using System.Collections.Generic;
    using General.ItemData;

    /// <summary>
    /// User character (hero) summary
    /// </summary>
    public class HeroSummary : IStreamable
    {
        /// <summary>
        /// The Character base information that this is a personalized "instance" of
        /// </summary>
        public int CharacterId { get; set; }

        /// <summary>
        /// The user given name
        /// </summary>
        public string CustomName { get; set; }

        /// <summary>
        /// The current level of the hero
        /// </summary>
        public int Level { get; set; }

        /// <summary>
        /// The current experience
        /// </summary>
        public int Experience { get; set; }

        /// <summary>
        /// Is this Hero on the user's party? Heroes can be user initiated on-demand or added/removed from the timed online PvP queue directly
        /// </summary>
        public bool IsOnParty { get; set; }

        /// <summary>
        /// The collection of gear for this Hero, empty slots will not have an entry
        /// </summary>
        public Dictionary<ItemTypes, UserItem> Gear { get; set; }

        /// <inheritdoc />
        public byte[] Serialize()
        {
            // Same layout as the first six fields of Hero.Serialize. Keeping the two equal lets a
            // summary be read from the front of a serialized hero.
            var bs = new ByteStream();

            bs.AddInt32(CharacterId);
            bs.AddString(CustomName);
            bs.AddInt32(Level);
            bs.AddInt32(Experience);
            bs.AddBoolean(IsOnParty);
            if (Gear == null)
                Gear = new Dictionary<ItemTypes, UserItem>();
            bs.AddInt32(Gear.Count);  // One set of entries per the count of occupied gear spot
            foreach (var gear in Gear)
            {
                // Slot key as one byte, then the item's bytes. ItemTypes values above 255 would
                // not round-trip.
                bs.AddByte((byte)gear.Key);
                bs.AddBytes(gear.Value.Serialize());
            }

            return bs.ToArray();
        }

        /// <summary>
        /// Constructor that deserializes the given ByteStream
        /// </summary>
        public HeroSummary(ByteStream bs)
        {
            Deserialize(bs);
        }

        /// <inheritdoc />
        public void Deserialize(ByteStream bs)
        {
            // Gear is recreated first so a reused instance keeps no stale slots. A repeated slot
            // key in the stream makes Add throw.
            Gear = new Dictionary<ItemTypes, UserItem>();

            CharacterId = bs.GetInt32();
            CustomName = bs.GetString();
            Level = bs.GetInt32();
            Experience = bs.GetInt32();
            IsOnParty = bs.GetBoolean();

            var gearCount = bs.GetInt32();
            for (int i = 0; i < gearCount; ++i)
            {
                Gear.Add((ItemTypes)bs.GetByte(), new UserItem(bs));
            }
        }
    }
}
