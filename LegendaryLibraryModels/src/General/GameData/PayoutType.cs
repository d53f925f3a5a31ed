/*
 * Payout kinds stored as one byte; Mix implicitly equals 1.
 */
namespace LegendaryLibrary.Models.General.GameData
{
    public enum PayoutType : byte
    {
        Crystal = 0,
        Mix
    }
}
