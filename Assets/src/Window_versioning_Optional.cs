/*
 * Optional update window with two buttons, both moved to layer 20 in Awake. Their click handlers
 * are attached in OnEnable and removed in OnDisable, so they fire only while the window is active.
 */
using UnityEngine;

public class Window_versioning_Optional : MonoBehaviour
{
    private const int ButtonLayer = 20;

    public GameObject ButtonDownload;
    public GameObject ButtonDontDownload;
    public UILabel TextTitle;
    public UILabel TextDescription;

    private void Awake()
    {
        ButtonDownload.gameObject.layer = ButtonLayer;
        ButtonDontDownload.gameObject.layer = ButtonLayer;
    }

    private void OnEnable()
    {
        UIEventListener.Get(ButtonDownload.gameObject).onClick += DownloadButtonClicked;
        UIEventListener.Get(ButtonDontDownload.gameObject).onClick += DontDownloadButtonClicked;
    }

    private void OnDisable()
    {
        UIEventListener.Get(ButtonDownload.gameObject).onClick -= DownloadButtonClicked;
        UIEventListener.Get(ButtonDontDownload.gameObject).onClick -= DontDownloadButtonClicked;
    }

    /// <summary>
    /// Opens the same store page as the mandatory window. A click reported for any other object is
    /// ignored.
    /// </summary>
    private void DownloadButtonClicked(GameObject pressedGameObject)
    {
        if (pressedGameObject != ButtonDownload)
        {
            return;
        }

        Application.OpenURL(string.Format("https://play.google.com/store/apps/details?id={0}", "com.dranolio.legendaryteam"));
    }

    /// <summary>
    /// Declining the update skips the store and continues through GameLoader.LoadLevelOperations.
    /// As with download, clicks from other objects are ignored.
    /// </summary>
    private void DontDownloadButtonClicked(GameObject pressedGameObject)
    {
        if (pressedGameObject != ButtonDontDownload)
        {
            return;
        }

        GameLoader.Instance.LoadLevelOperations();
    }
}
