/*
 * Wraps a downloaded audio clip so it can be passed around as a PanDownloadedFile.
 */
using UnityEngine;

namespace Assets.Dranolio.PanDownloadManager
{
    public class PanDownloadedAudioClip : PanDownloadedFile
    {
        public PanDownloadedAudioClip(AudioClip audioClip)
        {
            AudioClip = audioClip;
        }

        public AudioClip AudioClip { get; private set; }

        /// <summary>
        /// Fixed at AudioClip, whatever clip the constructor received.
        /// </summary>
        public override PanFileType FileType
        {
            get { return PanFileType.AudioClip; }
        }
    }
}
