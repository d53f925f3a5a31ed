/*
 * Reward box tiers sit one below their names, so Tier1 is 0.
 */
namespace LegendaryLibrary.Models.General.SpecialRewardBox {
    public enum SpecialRewardBoxTiers : byte {
        Tier1 = 0,
        Tier2 = 1,
        Tier3 = 2,
        Tier4 = 3
    }
}
