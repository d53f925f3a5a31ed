/*
 * Names the objects those actions act on, as int-backed codes whose values come only from
 * position: stage is 0 and Upgrade is 44.
 */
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
        pve_battle,
        /// <summary>
        /// Friend, Stage, PvpBattle and League are separate members 23-26, not aliases of friend
        /// (11), stage (0), pvp_battle (10) or league (20).
        /// </summary>
        Friend,
        Stage,
        PvpBattle,
        League,
        REQUEST_ENERGY,
        UNLOCK_CHARACTER,
        LEVEL_UP,
        RANK_UP,
        BATTLE_STAGE,
        KILL_ENEMY,
        Region,
        Evil_Kill,
        Hero_Level,
        Weapon_Edit,
        Gold_Spend,
        Crystal_Spend,
        Guild_Join,
        Play_Hero,
        Arena_Rank_Up,
        Arena_Loss,
        Survival_Beat,
        Upgrade
    }
}
