/*
 * Upgrade gem kinds as bytes 0 to 5. Basic, Professional and Master reuse Tier1 to Tier3, and None
 * reuses Empty's 0.
 */
namespace LegendaryLibrary.Models.Documents.User {
    public enum UpgradeGemTypes : byte {
        Tier1 = 1,
        Tier2,
        Tier3,
        Empty = 0,
        Defective = 4,
        GoldenSmoothGem = 5,
        Basic = Tier1,
        Professional = Tier2,
        Master = Tier3,
        None = Empty
    }
}
