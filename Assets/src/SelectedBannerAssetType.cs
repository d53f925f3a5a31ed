/// <summary>
/// Which part of the guild banner the flag editor shows.
/// </summary>
public enum SelectedBannerAssetType
{
    Banner,
    Icon
}
