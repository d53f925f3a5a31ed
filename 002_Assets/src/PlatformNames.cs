/// <summary>
/// Platform names compared with the running platform's name.
/// </summary>
public enum PlatformNames
{
    Android,
    WP8Player,
    IOSPlayer
}
