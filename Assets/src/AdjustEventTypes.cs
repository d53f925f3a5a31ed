/// <summary>
/// The game events reported to Adjust.
/// </summary>
public enum AdjustEventTypes
{
    TutorialCompleted,
    TutorialStepChanged,
    ReachedZone2,
    ReachedZone3,
    ReachedZone4,
    ReachedZone5,
    FirstPayment,
    Register,
    FirstLogin,
    SecondLogin,
    None
}
