/*
 * Payment kinds as bytes 1 to 5. Zero has no name.
 */
namespace LegendaryLibrary.Models.General {
    public enum PaymentTypes : byte {
        Gold = 1,
        Crystal = 2,
        VideoAd = 3,
        RegularCurrency = 4,
        AdLeftSpecialNRStyle = 5
    }
}
