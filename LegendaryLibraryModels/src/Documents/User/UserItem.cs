using System;

namespace LegendaryLibrary.Models.Documents.User {
    /// <summary>
    /// Holds new upgrade level of the item user has
    /// </summary>
    public class UserItem : IStreamable {
        /// <summary>
        /// Main constructor
        /// </summary>
        public UserItem() {
        }

        /// <summary>
        /// Reads exactly two ints, ItemId then Level, which the parent stream depends on to stay
        /// aligned.
        /// </summary>
        public UserItem(ByteStream bs) {
            Deserialize(bs);
        }

        /// <summary>
        /// Item ID
        /// </summary>
        public int ItemId { get; set; }

        /// <summary>
        /// Item upgrade level
        /// </summary>
        public int Level { get; set; }

        /// <summary>
        /// Serializes the item
        /// </summary>
        public byte[] Serialize() {
            // Fixed size of 8 bytes: ItemId then Level, with no length prefix.
            var bs = new ByteStream();
            bs.AddInt32(ItemId);
            bs.AddInt32(Level);
            return bs.ToArray();
        }

        /// <summary>
        /// Deserializes the item
        /// </summary>
        public void Deserialize(ByteStream bs) {
            // A failed read is passed on to the caller, so no half-filled item is returned.
            try {
                ItemId = bs.GetInt32();
                Level = bs.GetInt32();
            }
            catch (Exception) {
                throw;
            }
        }
    }
}
