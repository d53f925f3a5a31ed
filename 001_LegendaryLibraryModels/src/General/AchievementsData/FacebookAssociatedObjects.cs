namespace LegendaryLibrary.Models.General.AchievementsData
{
    /// <summary>
    /// Implicit values 0-22 follow declaration order. Reordering or inserting a member changes the
    /// value of every member after it.
    /// </summary>
    public enum FacebookAssociatedObjects
    {
        stage,
        enemy,
        level,
        armor,
        gold,
        crystal,
        continent,
        energy,
        hero,
        opponent,
        pvp_battle,
        friend,
        battle,
        skill,
        wheel_of_fortune,
        arena,
        guild,
        wave,
        rank,
        quest,
        league,
        survival_battle,
        pve_battle
    }
}
