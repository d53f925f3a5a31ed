/*
 * Records the index of the last claimed chest and the time of that claim, written as an Int32 and
 * a DateTime and read back in the same order.
 */
using System;
using System.Linq;

namespace LegendaryLibrary.Models.Documents.User {
    public class YangChestSlot : IStreamable {

        /// <summary>
        /// The defaults are index -1 and the current UTC time, and UserData uses them when a
        /// profile has no slot.
        /// </summary>
        public YangChestSlot() {
            LastClaimedChestIndex = -1;
            ClaimedAt = DateTime.UtcNow;
        }

        public YangChestSlot(ByteStream bs) {
            this.Deserialize(bs);
        }

        public int LastClaimedChestIndex { get; set; }

        public DateTime ClaimedAt { get; set; }

        public byte[] Serialize() {
            var bs = new ByteStream();
            bs.AddInt32(LastClaimedChestIndex);
            bs.AddDateTime(ClaimedAt);
            return bs.ToArray();
        }

        public void Deserialize(ByteStream bs) {
            LastClaimedChestIndex = bs.GetInt32();
            ClaimedAt = bs.GetDateTime();
        }

    }
}
