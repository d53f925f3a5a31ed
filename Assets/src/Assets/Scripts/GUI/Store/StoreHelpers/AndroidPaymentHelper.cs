/*
 * Extends the base payment record with a Signature string written after the base fields, so the
 * bytes read ItemID, Currency, Receipt, Amount, then Signature, and reading must follow that
 * order.
 */
using LegendaryLibrary;

namespace Assets.Scripts.GUI.Store.StoreHelpers {
    public class AndroidPaymentHelper : PaymentHelper {
        #region Member Variables

        public string Signature;

        #endregion

        public AndroidPaymentHelper() {
        }

        public AndroidPaymentHelper(ByteStream bs) {
            // This calls the derived override, which reads the base fields before Signature, so
            // the stream must be positioned at the start of a record.
            Deserialize(bs);
        }

        #region Methods

        //*------------------------------------------------------------------------------
        public override byte[] Serialize() {
            var bytestream = new ByteStream();

            bytestream.AddBytes(base.Serialize());

            bytestream.AddString(Signature);

            return bytestream.ToArray();
        }

        //*------------------------------------------------------------------------------
        public override void Deserialize(ByteStream bs) {
            base.Deserialize(bs);

            Signature = bs.GetString();
        }

        #endregion
    }
}
