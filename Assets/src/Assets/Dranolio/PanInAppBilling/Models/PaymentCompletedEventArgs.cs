/*
 * Holds a finished purchase's item id, price text, currency, receipt and signature for
 * PaymentSuccessful subscribers.
 */
namespace Assets.Dranolio.PanInAppBilling.Models
{
    public class PaymentCompletedEventArgs
    {
        public string ItemID { get; set; }
        public string Price { get; set; }
        public string Currency { get; set; }
        public string Receipt { get; set; }
        public string Signature { get; set; }
    }
}
