/*
 * Wraps a downloaded asset bundle as a PanDownloadedFile, so callers can check FileType before
 * casting to read it.
 */
using UnityEngine;

namespace Assets.Dranolio.PanDownloadManager
{
    public class PanDownloadedAssetBundle : PanDownloadedFile
    {
        public PanDownloadedAssetBundle(AssetBundle assetBundle)
        {
            AssetBundle = assetBundle;
        }

        /// <summary>
        /// Set only by the constructor.
        /// </summary>
        public AssetBundle AssetBundle { get; private set; }

        public override PanFileType FileType
        {
            get { return PanFileType.AssetBundle; }
        }
    }
}
