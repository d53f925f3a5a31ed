/*
 * Carries a download's raw bytes as a PanDownloadedFile whose FileType is always Bytes.
 */
namespace Assets.Dranolio.PanDownloadManager
{
    public class PanDownloadedBytes : PanDownloadedFile
    {
        public PanDownloadedBytes(byte[] bytes)
        {
            // The array is kept by reference, not copied.
            Bytes = bytes;
        }

        public byte[] Bytes { get; private set; }

        public override PanFileType FileType
        {
            get { return PanFileType.Bytes; }
        }
    }
}
