namespace LegendaryLibrary.Models.Documents.User
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// A model for a user's Upgrade Gem Slot
    /// </summary>
    public class UpgradeGemSlots : IStreamable
    {
        /// <summary>
        /// The number of each type of Upgrade Gem held by the user
        /// </summary>
        public Dictionary<UpgradeGemTypes, int> UpgradeGemInventory { get; set; }

        /// <summary>
        /// The current benefit Upgrade Gem in effect
        /// </summary>
        public UpgradeGemTypes UpgradeGemType { get; set; }

        /// <summary>
        /// The time that the current Upgrade Gem in effect completes
        /// </summary>
        public DateTime CompleteAt { get; set; }

        /// <summary>
        /// Default constructor
        /// </summary>
        public UpgradeGemSlots()
        {
            UpgradeGemInventory = new Dictionary<UpgradeGemTypes, int>();
            UpgradeGemType = UpgradeGemTypes.Empty;
            CompleteAt = DateTime.UtcNow;
        }

        /// <inheritdoc />
        public byte[] Serialize()
        {
            // Layout: Int32 entry count, 5 bytes per entry (1-byte gem type, Int32 amount), 1-byte
            // active type, 8-byte time. Two gem types give 4 + 10 + 1 + 8 = 23 bytes.
            var bs = new ByteStream();

            if (UpgradeGemInventory == null)
                UpgradeGemInventory = new Dictionary<UpgradeGemTypes, int>();
            bs.AddInt32(UpgradeGemInventory.Count);
            foreach (var collection in UpgradeGemInventory)
            {
                bs.AddByte((byte)collection.Key);
                bs.AddInt32(collection.Value);
            }
            bs.AddByte((byte)UpgradeGemType);
            bs.AddDateTime(CompleteAt);

            return bs.ToArray();
        }

        /// <summary>
        /// Constructor that deserializes the given ByteStream
        /// </summary>
        public UpgradeGemSlots(ByteStream bs)
        {
            Deserialize(bs);
        }

        /// <inheritdoc />
        public void Deserialize(ByteStream bs)
        {
            UpgradeGemInventory = new Dictionary<UpgradeGemTypes, int>();

            var inventoryCount = bs.GetInt32();
            for (int i = 0; i < inventoryCount; ++i)
            {
                // Add throws if a gem type repeats in the stream. Arguments evaluate left to
                // right, so the type byte is read before its amount.
                UpgradeGemInventory.Add((UpgradeGemTypes)bs.GetByte(), bs.GetInt32());
            }
            UpgradeGemType = (UpgradeGemTypes)bs.GetByte();
            CompleteAt = bs.GetDateTime();
        }
    }
}
