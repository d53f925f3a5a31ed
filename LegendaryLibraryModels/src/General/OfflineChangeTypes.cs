/*
 * Offline change kinds as bytes: MapNewRecord 0, AchievementUnlocked 1.
 */
namespace LegendaryLibrary.Models.General {
    public enum OfflineChangeTypes : byte {
        MapNewRecord = 0,
        AchievementUnlocked = 1
    }
}
