/*
 * Carries a download read as a string, tagged Text so it can be told apart from other downloaded
 * files.
 */
namespace Assets.Dranolio.PanDownloadManager
{
    public class PanDownloadedText : PanDownloadedFile
    {
        public PanDownloadedText(string text)
        {
            // Stored as given, null included.
            Text = text;
        }

        public string Text { get; private set; }

        public override PanFileType FileType
        {
            get { return PanFileType.Text; }
        }
    }
}
