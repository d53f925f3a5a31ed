/*
 * Adds PaymentID and Quantity to the base payment record. Serialize appends them after the base
 * fields and Deserialize reads them back in the same order (string, then 32-bit integer), so the
 * two methods must change together.
 */
using LegendaryLibrary;

namespace Assets.Scripts.GUI.Store.StoreHelpers {
    public class CanvasPaymentHelper : PaymentHelper {
        #region Member Variables

        public string PaymentID;
        public int Quantity;

        #endregion

        public CanvasPaymentHelper() {
        }

        public CanvasPaymentHelper(ByteStream bs) {
            // This calls the override, which reads the four base fields before PaymentID and
            // Quantity, so the stream must start at a record boundary.
            Deserialize(bs);
        }

        #region Methods

        //*------------------------------------------------------------------------------
        public override byte[] Serialize() {
            var bytestream = new ByteStream();

            bytestream.AddBytes(base.Serialize());

            bytestream.AddString(PaymentID);
            bytestream.AddInt32(Quantity);

            return bytestream.ToArray();
        }

        //*------------------------------------------------------------------------------
        public override void Deserialize(ByteStream bs) {
            base.Deserialize(bs);

            PaymentID = bs.GetString();
            Quantity = bs.GetInt32();
        }

        #endregion
    }
}
