/*
 * Adds no fields of its own, so its serialized bytes are exactly the base record: ItemID,
 * Currency, Receipt and Amount.
 */
using LegendaryLibrary;

namespace Assets.Scripts.GUI.Store.StoreHelpers {
    public class EditorPaymentHelper : PaymentHelper {
        public EditorPaymentHelper() {
        }

        public EditorPaymentHelper(ByteStream bs) {
            Deserialize(bs);
        }

        #region Methods

        //*------------------------------------------------------------------------------
        public override byte[] Serialize() {
            var bs = new ByteStream();

            // Copying only the base bytes keeps the layout identical to a plain PaymentHelper, so
            // either type can read the other's output.
            bs.AddBytes(base.Serialize());

            return bs.ToArray();
        }

        //*------------------------------------------------------------------------------
        public override void Deserialize(ByteStream bs) {
            base.Deserialize(bs);
        }

        #endregion
    }
}
