/// <summary>
/// Whether a new game version must or may be installed.
/// </summary>
public enum VersioningControlWindows
{
    Required,
    Optional
}
