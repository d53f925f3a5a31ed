/// <summary>
/// Where an achievement pop-up slides in.
/// </summary>
public enum AchievementSliderType
{
    PopupAbove,
    PopupBelow
}
