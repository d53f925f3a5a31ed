/// <summary>
/// The parts of a guild banner that the flag editor changes.
/// </summary>
public enum BannerAssetTypes
{
    Flag,
    FlagColor,
    FlagIcon,
    FlagIconColor
}
