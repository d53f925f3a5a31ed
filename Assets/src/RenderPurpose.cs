/// <summary>
/// What an object is drawn for; sets its render queue.
/// </summary>
public enum RenderPurpose
{
    InGameBelowCharacter,
    InGame,
    InGameCharacter,
    InGameAboveCharacter,
    MainMenu,
    Skill,
    InFrontOfEverything
}
