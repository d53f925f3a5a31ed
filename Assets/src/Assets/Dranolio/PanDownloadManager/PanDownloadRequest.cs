/*
 * Describes one download: its address, cache version, expected size and silenced flag. A FileSize
 * of -1 means unknown and makes the manager's size totals return -1.
 */
using System;

namespace Assets.Dranolio.PanDownloadManager
{
    public class PanDownloadRequest
    {
        public PanDownloadRequest(Uri uri, int version, int fileSize = -1, bool isSilenced = false)
        {
            Uri = uri;
            Version = version;
            FileSize = fileSize;
            IsSilenced = isSilenced;
        }

        public Uri Uri { get; set; }
        public int Version { get; set; }
        public int FileSize { get; set; }
        public bool IsSilenced { get; set; }
    }
}
