/*
 * Carries no fields beyond the base payment record, so serializing writes only ItemID, Currency,
 * Receipt and Amount, and deserializing reads those four values back in that order.
 */
using LegendaryLibrary;

namespace Assets.Scripts.GUI.Store.StoreHelpers {
    public class IosPaymentHelper : PaymentHelper {
        #region Member Variables

        #endregion

        public IosPaymentHelper() {
        }

        public IosPaymentHelper(ByteStream bs) {
            // This calls the override, which defers entirely to the base and reads the four shared
            // fields.
            Deserialize(bs);
        }

        #region Methods

        //*------------------------------------------------------------------------------
        public override byte[] Serialize() {
            var bytestream = new ByteStream();

            bytestream.AddBytes(base.Serialize());

            return bytestream.ToArray();
        }

        //*------------------------------------------------------------------------------
        public override void Deserialize(ByteStream bs) {
            base.Deserialize(bs);
        }

        #endregion
    }
}
