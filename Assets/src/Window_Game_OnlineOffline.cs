/*
 * Dialog offering to retry a failed connection, optionally together with a go-offline choice.
 * Awake registers the component on LegendaryTeam. Each open method sets the texts, shows or hides
 * panels and places the buttons, then OpenOnlineOfflineWindow opens the child window.
 */
using Assets.Scripts.GUI.Window;
using UnityEngine;

public class Window_Game_OnlineOffline : MonoBehaviour
{
    public GameObject Window_Differences;
    public GameObject Window_Question;
    public GameObject Button_GoOffline;
    public GameObject Button_TryAgain;
    public UILabel Text_Title;
    public UILabel Text_Description;

    private void Awake()
    {
        LegendaryTeam.Instance.OnlineOfflineDifferences = this;
    }

    public void OpenGoOfflineWindow(string title, string desc)
    {
        Debug.Log("Window_Game_OnlineOffline: OpenGoOfflineWindow");
        Text_Title.text = title;
        Text_Description.text = desc;
        Window_Differences.SetActive(true);
        Button_GoOffline.SetActive(true);
        Window_Question.SetActive(true);
        // Go-offline layout: the question panel moves down and the retry button shifts left to
        // (-110, -39.4).
        Window_Question.transform.localPosition = new Vector3(0, -200);
        Button_TryAgain.SetActive(true);
        Button_TryAgain.transform.localPosition = new Vector3(-110, -39.4f);

        OpenOnlineOfflineWindow();
    }

    public void OpenTryAgainWindow(string title, string desc)
    {
        Debug.Log("Window_Game_OnlineOffline: OpenTryAgainWindow");
        Text_Title.text = title;
        Text_Description.text = desc;
        Window_Differences.SetActive(false);
        Button_GoOffline.SetActive(false);
        Window_Question.SetActive(true);
        // Retry-only layout: the differences panel and go-offline button are hidden, and the
        // question panel and retry button are recentred.
        Window_Question.transform.localPosition = new Vector3(0, 0);
        Button_TryAgain.SetActive(true);
        Button_TryAgain.transform.localPosition = new Vector3(0, -50);

        OpenOnlineOfflineWindow();
    }

    private void OpenOnlineOfflineWindow()
    {
        // When the window is already open, only its texts and layout change; otherwise it opens
        // after a 0.04 s delay.
        if (!WindowController.Instance.IsWindowOpened(WindowIdentifiers.OnlineOfflineDiffirences))
        {
            LegendaryTeam.Instance.DoAfterGivenTime(0.04f, () =>
            {
                WindowController.Instance.OpenChildWindow(WindowIdentifiers.OnlineOfflineDiffirences, false, false, VisibleResourceBars.None, null);
            });
        }
    }
}
