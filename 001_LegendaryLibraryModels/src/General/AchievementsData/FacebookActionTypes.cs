namespace LegendaryLibrary.Models.General.AchievementsData
{
    /// <summary>
    /// Implicit values 0-20 follow declaration order, so new actions belong at the end to keep
    /// existing numbers.
    /// </summary>
    public enum FacebookActionTypes
    {
        Kill,
        Win,
        Reach,
        Equip,
        Spend,
        Complete,
        Send,
        Claim,
        Askfor,
        Hire,
        Upgrade,
        Beat,
        Score_Higher_Than,
        Overtake,
        Survive,
        Learn,
        Recruit,
        Unlock,
        ClimbUp,
        Lose,
        Play
    }
}
