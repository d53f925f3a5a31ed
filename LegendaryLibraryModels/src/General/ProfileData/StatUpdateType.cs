/*
 * Stat update kinds as bytes: PvPStat 0, PvEStat 1.
 */
namespace LegendaryLibrary.Models.General.ProfileData {
    public enum StatUpdateType : byte {
        PvPStat = 0,
        PvEStat = 1
    }
}
