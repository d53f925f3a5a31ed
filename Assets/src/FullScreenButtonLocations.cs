/// <summary>
/// Where a full screen button stands.
/// </summary>
public enum FullScreenButtonLocations
{
    MainMenu,
    GeneralSettings
}
