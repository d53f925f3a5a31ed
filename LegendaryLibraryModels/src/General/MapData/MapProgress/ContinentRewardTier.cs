/*
 * Reward tiers sit one below their names, so Tier1 is 0.
 */
namespace LegendaryLibrary.Models.General.MapData.MapProgress
{
    public enum ContinentRewardTier : byte {
        Tier1 = 0,
        Tier2 = 1,
        Tier3 = 2
    }
}
