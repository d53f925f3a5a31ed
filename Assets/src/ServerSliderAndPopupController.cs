using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Holds two notice queues: live notices slide in from the top as a banner, popup notices open the
/// information screen. Each queue shows at most one item at a time and the next is pulled when the
/// current screen finishes.
/// </summary>
public class ServerSliderAndPopupController : MonoBehaviour
{
    private LegendaryTeam LT;

    public AchievementSlider AbovePopupSlider;

    /// <summary>
    /// When a Live Notification comes, add it to these queues. Needed for Informations Queue.
    /// If a message is added to queues while the screen is shown, it will be opened after screen is closed.
    /// If the other screen is already opened, the message will be opened after that screen is closed.
    /// </summary>
    public Queue<NotificationMessage> LiveNotificationQueue = new Queue<NotificationMessage>();

    public Queue<string> PopupNotificationQueue = new Queue<string>();

    private void Awake()
    {
        // Cached in Awake so OnEnable and OnDisable subscribe and unsubscribe on the same
        // instance.
        LT = LegendaryTeam.Instance;
    }

    void OnEnable()
    {
        // Handlers are added on enable and removed on disable, so a disabled controller never
        // reacts to animations, window closes or main-window changes.
        PanAnimation.AnimationCompleted += PanAnimation_AnimationCompleted;
        Assets.Scripts.GUI.Window.WindowController.WindowClosed += WindowController_WindowClosed;

        LT.MainWindowChanged += Instance_MainWindowChanged;
    }

    void OnDisable()
    {
        PanAnimation.AnimationCompleted -= PanAnimation_AnimationCompleted;
        Assets.Scripts.GUI.Window.WindowController.WindowClosed -= WindowController_WindowClosed;

        LT.MainWindowChanged -= Instance_MainWindowChanged;
    }

    /// <summary>
    /// If queue is not empty, shows popups after all windows are closed
    /// </summary>
    private void WindowController_WindowClosed(Assets.Scripts.GUI.Window.WindowData windowData)
    {
        // The short delay lets the closing window finish deactivating before
        // OpenPopUpNotificationSlider checks which screens are still active.
        if (PopupNotificationQueue.Any())
            LT.DoAfterGivenTime(0.04f, OpenPopUpNotificationSlider);
    }

    private void PanAnimation_AnimationCompleted(GameObject animateGameObject, ScreenOperationsAfterAnimate screenOperationsAfterAnimate)
    {
        // If the slide box's GameObject reference is missing, a finished banner animation ends
        // here and the live queue is not drained.
        if (animateGameObject == AbovePopupSlider.gameObject && !LT.MainMenuLeftSlideBoxController.gameObject)
            return;

        if (animateGameObject == LT.MainMenuLeftSlideBoxController.gameObject)
        {
            // When the left slide box finishes animating, one held-back popup is offered;
            // OpenPopUpNotificationSlider still refuses while the box reports itself open.
            if (PopupNotificationQueue.Any())
                OpenPopUpNotificationSlider();
        }
        else if (animateGameObject == AbovePopupSlider.gameObject)
        {
            // When the banner's own animation ends, the next live notice is shown, so queued
            // notices play one after another.
            if (LiveNotificationQueue.Any())
                OpenLiveNotificationSlider();
        }
    }

    #region OpenNotificationSlider

    public void OpenLiveNotificationSliderWithText(string text)
    {
        //If a popup is opened, do not open new popup
        if (AbovePopupSlider.gameObject.activeInHierarchy)
            return;

        if (LiveNotificationQueue.Any())
        {
            // Shows the given text; the queued notice stays in the queue for the next banner.
            AbovePopupSlider.AchievementDesc.text = text;

            StartCoroutine("LiveNotificationSliderOperations");
        }
    }

    /// <summary>
    /// Information slider will be opened, if there are informations left in queue
    /// </summary>
    public void OpenLiveNotificationSlider()
    {
        //If a popup is opened, do not open new popup
        if (AbovePopupSlider.gameObject.activeInHierarchy)
            return;

        if (LiveNotificationQueue.Any())
        {
            // Activated before the coroutine runs so that a second call in the same frame sees the
            // banner as active and returns.
            AbovePopupSlider.gameObject.SetActive(true);
            NotificationMessage notificationMessage = LiveNotificationQueue.Dequeue();
            // Every argument is localized before formatting. For example, text "{0} won {1}" with
            // data ["hero", "gold"] is formatted with the localized forms of both.
            object[] array = new object[notificationMessage.NotificationTextData.Count];
            for (int index = 0; index < notificationMessage.NotificationTextData.Count; index++)
                array[index] = Loc.Get(notificationMessage.NotificationTextData[index]);

            AbovePopupSlider.AchievementDesc.text = string.Format(Loc.Get(notificationMessage.NotificationText), array);

            StartCoroutine("LiveNotificationSliderOperations");
        }
    }

    /// <summary>
    /// Reward information screen will be opened, if there are informations left in queue
    /// </summary>
    public void OpenPopUpNotificationSlider()
    {
        // Popups wait while the information screen, the game window, the versus screen or the
        // loading panel is up, or while the left slide box is open. They stay queued and are
        // retried by the close, animation and main-window handlers.
        if (LT.InformationScreenController.gameObject.activeInHierarchy || LT.CurrentWindow == LegendaryTeamWindows.Game
            || LT.CommonUIController.VersusScreenController.gameObject.activeInHierarchy || LT.LoadingController.gameObject.activeInHierarchy
            || LT.MainMenuLeftSlideBoxController.IsOpened)
            return;

        if (PopupNotificationQueue.Any())
        {
            LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, PopupNotificationQueue.Dequeue());
        }
    }

    #endregion

    /// <summary>
    /// Started by name so that CloseAchievement can stop it with StopCoroutine(string) before the
    /// five-second wait ends.
    /// </summary>
    public IEnumerator LiveNotificationSliderOperations()
    {
        //Make it ready for next movement
        AbovePopupSlider.transform.localPosition = Vector3.up * 405;
        AbovePopupSlider.gameObject.SetActive(true);
        //Down Body goes down
        PanAnimation.MoveLocal(AbovePopupSlider.gameObject, new Vector3(0f, 400, 0f), new Vector3(0f, 340f, 0f), 2.0f, 0.3f, LeanTweenType.easeOutCubic, 0f, ScreenOperationsAfterAnimate.Open);
        LT.AudioController.PlayGuiAudio(LT.CommonUIController.AudioClipAchievementEnter, LT.CommonUIController.AchievementSliderAudioSource);

        yield return new WaitForSeconds(5f);

        // The banner may already have been closed by hand during the wait, so it only closes
        // itself if it is still active.
        if (AbovePopupSlider.gameObject.activeInHierarchy)
            CloseAchievement(AchievementSliderType.PopupAbove);
    }

    public void CloseAchievement(AchievementSliderType achievementSliderType = AchievementSliderType.PopupBelow)
    {
        // Stops the pending auto-close so that a manual close does not start a second exit
        // animation later.
        StopCoroutine("LiveNotificationSliderOperations");
        // The close tween ends with ScreenOperationsAfterAnimate.Close; its completion event is
        // what lets the next live notice open.
        PanAnimation.MoveLocal(AbovePopupSlider.gameObject, new Vector3(0f, 340f, 0f), Vector3.up * 405, 2.0f, 0.5f, LeanTweenType.easeOutBack, 0f, ScreenOperationsAfterAnimate.Close);
        LT.AudioController.PlayGuiAudio(LT.CommonUIController.AudioClipAchievementExit, LT.CommonUIController.AchievementSliderAudioSource);
    }

    /// <summary>
    /// Popups held back while other windows were open are shown when the main menu window opens.
    /// </summary>
    private void Instance_MainWindowChanged(LegendaryTeamWindows legendaryTeamWindow)
    {
        if (legendaryTeamWindow != LegendaryTeamWindows.MainMenu)
            return;

        if (PopupNotificationQueue.Any())
        {
            // Only one popup is opened per change to the main menu; the rest come out as later
            // windows close.
            LegendaryTeam.Instance.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, PopupNotificationQueue.Dequeue());
        }
    }
}
