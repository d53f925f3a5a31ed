namespace LegendaryLibrary.Models.Documents.User
{
    using System;

    /// <summary>
    /// Model for a user's Infinite Energy slot
    /// </summary>
    public class InfiniteEnergySlot : IStreamable
    {
        /// <summary>
        /// Is Infinite Energy currently purchased and active?
        /// </summary>
        public bool IsInfiniteEnergyActive { get; set; }

        /// <summary>
        /// The tier of infinite energy
        /// </summary>
        public InfiniteEnergyTiers InfiniteEnergyTier { get; set; }

        /// <summary>
        /// The time Infinite Energy completes and the user's slot becomes empty
        /// </summary>
        public DateTime CompleteAt { get; set; }

        /// <summary>
        /// Default constructor
        /// </summary>
        public InfiniteEnergySlot()
        {
            IsInfiniteEnergyActive = false;
            InfiniteEnergyTier = InfiniteEnergyTiers.None;
            // The default is an inactive slot with no tier. CompleteAt starts at the current UTC
            // time rather than DateTime.MinValue.
            CompleteAt = DateTime.UtcNow;
        }

        /// <inheritdoc />
        public byte[] Serialize()
        {
            // Fixed 10-byte layout: 1 byte for the flag, 1 byte for the tier, 8 bytes for the
            // time. The tier enum must fit in a byte.
            var bs = new ByteStream();

            bs.AddBoolean(IsInfiniteEnergyActive);
            bs.AddByte((byte)InfiniteEnergyTier);
            bs.AddDateTime(CompleteAt);

            return bs.ToArray();
        }

        /// <summary>
        /// Constructor that deserializes the given ByteStream
        /// </summary>
        public InfiniteEnergySlot(ByteStream bs)
        {
            Deserialize(bs);
        }


        /// <inheritdoc />
        public void Deserialize(ByteStream bs)
        {
            IsInfiniteEnergyActive = bs.GetBoolean();
            InfiniteEnergyTier = (InfiniteEnergyTiers)bs.GetByte();
            CompleteAt = bs.GetDateTime();
        }
    }
}
