/*
 * Wraps a downloaded texture as a PanDownloadedFile; callers check FileType, here Texture2D,
 * before reading the Texture2D property.
 */
using UnityEngine;

namespace Assets.Dranolio.PanDownloadManager
{
    public class PanDownloadedTexture2D : PanDownloadedFile
    {
        public PanDownloadedTexture2D(Texture2D texture)
        {
            Texture2D = texture;
        }

        public Texture2D Texture2D { get; private set; }

        public override PanFileType FileType
        {
            get { return PanFileType.Texture2D; }
        }
    }
}
