/*
 * Kill-target kinds as ints: NotBoss 0, Boss 1, Type 2.
 */
namespace LegendaryLibrary.Models.General.AchievementsData
{
    public enum EnemyKillType
    {
        NotBoss,
        Boss,
        Type
    }
}
