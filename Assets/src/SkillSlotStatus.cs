/// <summary>
/// State of a skill slot in the skills window.
/// </summary>
public enum SkillSlotStatus
{
    None,
    FullyUpgraded,
    PrerequestNotMet,
    LevelRequirementNotMet,
    ActiveSkillQuotaReached,
    NoUnSpentSkillPoints,
    Upgraded,
    Available
}
