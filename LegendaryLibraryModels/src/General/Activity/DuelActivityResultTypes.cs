/*
 * Duel outcomes as bytes, where Lose is another name for Defeat's 0.
 */
namespace LegendaryLibrary.Models.General.Activity {
    public enum DuelActivityResultTypes : byte {
        Defeat,
        Victory,
        Lose = Defeat
    }
}
