/*
 * Progress achievement subtypes as ints 0 to 10 in written order, with PvE as 0 and the default.
 */
namespace LegendaryLibrary.Models.General.AchievementsData
{
    public enum ProgressAchievementSubType
    {
        PvE,
        LevelComplete,
        NoDamage,
        LastStanding,
        PvP,
        CompleteMap,
        WinOrLooseAWarWOTutorial,
        WinOrLosePvPFight,
        WinAWarWithPriestOnly,
        RankUp,
        PlayerLevel
    }
}
