/*
 * Infinite energy tiers 1 to 3 as bytes, with None as the zero default.
 */
namespace LegendaryLibrary.Models.Documents.User {
    public enum InfiniteEnergyTiers : byte {
        None = 0,
        EnergyTier1 = 1,
        EnergyTier2 = 2,
        EnergyTier3 = 3
    }
}
