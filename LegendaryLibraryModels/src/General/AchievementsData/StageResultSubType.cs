/*
 * Stage result subtypes as ints 0 to 3, with Regular as the default.
 */
namespace LegendaryLibrary.Models.General.AchievementsData
{
    public enum StageResultSubType
    {
        Regular,
        Streak,
        WithoutDifficultiesChange,
        WithDifficultiesChange
    }
}
