namespace Assets.Dranolio.PanDownloadManager
{
    /// <summary>
    /// A file the download manager fetched; FileType tells which kind of content it holds.
    /// </summary>
    public abstract class PanDownloadedFile
    {
        public abstract PanFileType FileType { get; }
    }
}
