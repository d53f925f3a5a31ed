/*
 * Play modes as bytes 0 to 4, with PvE as the default.
 */
namespace LegendaryLibrary.Models.General.GameData {
    public enum PlayModes : byte {
        PvE = 0,
        PvP = 1,
        Survival = 2,
        WorldBoss = 3,
        Guild = 4
    }
}
