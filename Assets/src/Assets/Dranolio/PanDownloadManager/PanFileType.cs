namespace Assets.Dranolio.PanDownloadManager
{
    /// <summary>
    /// What a downloaded file holds.
    /// </summary>
    public enum PanFileType
    {
        AssetBundle,
        Bytes,
        Text,
        AudioClip,
        Texture2D
    }
}
