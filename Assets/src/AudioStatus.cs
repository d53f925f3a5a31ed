/// <summary>
/// Whether music or sound plays. Kept as a number; with nothing kept it reads 0, which is On.
/// </summary>
public enum AudioStatus
{
    On,
    Off
}
