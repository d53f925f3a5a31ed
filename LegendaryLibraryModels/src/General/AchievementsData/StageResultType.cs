/*
 * Stage outcomes as ints 0 to 3, with None as the zero default.
 */
namespace LegendaryLibrary.Models.General.AchievementsData
{
    public enum StageResultType
    {
        None,
        Win,
        Loose,
        WinOrLoose
    }
}
