/*
 * Mandatory update window. Awake moves the download button to layer 20. While the window is
 * enabled, a click handler on that button opens the store page built in the format string through
 * Application.OpenURL.
 */
using UnityEngine;

public class Window_Versioning_Must : MonoBehaviour
{
    private const int ButtonLayer = 20;

    public GameObject ButtonDownload;
    public UILabel TextTitle;
    public UILabel TextDescription;

    private void Awake()
    {
        ButtonDownload.gameObject.layer = ButtonLayer;
    }

    private void OnEnable()
    {
        UIEventListener.Get(ButtonDownload.gameObject).onClick += DownloadButtonClicked;
    }

    private void OnDisable()
    {
        UIEventListener.Get(ButtonDownload.gameObject).onClick -= DownloadButtonClicked;
    }

    private void DownloadButtonClicked(GameObject pressedGameObject)
    {
        // The handler is attached only to the download button, but it still ignores clicks
        // reported for any other object.
        if (pressedGameObject != ButtonDownload)
        {
            return;
        }

        Application.OpenURL(string.Format("https://play.google.com/store/apps/details?id={0}", "com.dranolio.legendaryteam"));
    }
}
