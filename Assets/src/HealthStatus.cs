/// <summary>
/// Health thresholds at which an AI character may use a skill.
/// </summary>
public enum HealthStatus
{
    Full,
    SeventyFivePercent,
    Half,
    TwentyFivePercent
}
