/// <summary>
/// Which heroes the avatar panel lists. The panel switches list by negating the number, so the two values are 1 and -1.
/// </summary>
public enum AvatarPanelStates
{
    ActiveHeroes = 1,
    InActiveHeroes = -1
}
