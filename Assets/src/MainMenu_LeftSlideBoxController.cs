/*
 * Drives a side panel that slides in and out of the main menu, arranges its tabs by guild
 * membership, and closes it when certain windows open. LeftSlideBoxButtonClick toggles the panel:
 * it sets the _isAnimated lock, disables the currency buttons' colliders, subscribes the
 * completion handler and starts a tween. LeftSlideController_AnimationCompleted releases the lock,
 * re-enables the colliders, finishes the open or close state and raises the static Opened or
 * Closed event, while Opening and Closing fire before each tween starts. Handlers added in
 * OnEnable and removed in OnDisable close the panel when the store or two listed windows open, and
 * rearrange the tabs when the player joins or leaves a guild.
 */
using System;
using Assets.Scripts.GUI.Window;
using Assets.Scripts.Models;
using LegendaryLibrary.Models.General.Activity;
using UnityEngine;

public class MainMenu_LeftSlideBoxController : MonoBehaviour
{
    /// <summary>
    /// Slot positions for the tabs; index 4 is read when the player is in a guild, so at least five
    /// entries are needed.
    /// </summary>
    public Vector2[] TabLocations;
    public PanTabController LeftSlideWindowTabController;
    public Transform AnchorObject;
    public Transform WindowObject;
    public UISprite CloseButtonSprite;
    public Transform CloseButtonTransform;
    public Window_RewardScreen RewardScreen;
    public AudioClip OpenLeftSlideMenuAudioClip;
    public AudioClip CloseLeftSlideMenuAudioClip;
    /// <summary>
    /// Set true when the open tween starts but false only after the close tween completes, so it
    /// still reads true while closing.
    /// </summary>
    [HideInInspector]
    public bool IsOpened;

    private LegendaryTeam _lt;
    /// <summary>
    /// Caches LegendaryTeam.Instance on first access.
    /// </summary>
    public LegendaryTeam LT { get { return _lt ?? (_lt = LegendaryTeam.Instance); } }

    /// <summary>
    /// True from a click until the completion handler runs; clicks in between are ignored.
    /// </summary>
    private bool _isAnimated;
    /// <summary>
    /// Rest position; the close tween targets it and the completion handler snaps onto it exactly.
    /// </summary>
    private Vector3 _initialPosition;

    public static event System.Action MainMenuLeftSlideOpened;
    public static event System.Action MainMenuLeftSlideOpening;
    public static event System.Action MainMenuLeftSlideClosed;
    public static event System.Action MainMenuLeftSlideClosing;

    void OnEnable()
    {
        // Recorded on each enable, before any slide.
        _initialPosition = transform.position;
        ArrangeTabButtonsForCurrentUser();

        // Each subscription here has a matching removal in OnDisable, so a disabled panel receives
        // none of these events.
        LegendaryTeam.Instance.Game.GuildActivityFeedItemReceived += Game_GuildActivityFeedItemReceived;
        WindowController.WindowClosed += LeftSlideController_WindowClosed;
        WindowController.WindowOpening += WindowController_WindowOpening;
        LegendaryTeam.Instance.MainWindowOpening += Instance_MainWindowOpening;
    }

    void OnDisable()
    {
        LegendaryTeam.Instance.Game.GuildActivityFeedItemReceived -= Game_GuildActivityFeedItemReceived;
        WindowController.WindowClosed -= LeftSlideController_WindowClosed;
        WindowController.WindowOpening -= WindowController_WindowOpening;
        LegendaryTeam.Instance.MainWindowOpening -= Instance_MainWindowOpening;
    }

    private void Instance_MainWindowOpening(LegendaryTeamWindows targetWindow)
    {
        // Opening the store closes the panel if it is open.
        if (targetWindow == LegendaryTeamWindows.Store && IsOpened)
        {
            // While open this takes the close path; it does nothing if a tween is already running.
            LeftSlideBoxButtonClick();
        }
    }

    private void WindowController_WindowOpening(WindowData windowData)
    {
        // These two windows close the panel if it is open when they open.
        if ((windowData.WindowIdentifier == WindowIdentifiers.InformationScreenInsufficientEnergy ||
            windowData.WindowIdentifier == WindowIdentifiers.MapArenaSelection) && IsOpened)
            LeftSlideBoxButtonClick();
    }

    private void LeftSlideController_WindowClosed(WindowData windowData)
    {
        // Once no window is left, the background blocker is shown again and, on the map, the
        // energy panel is re-shown.
        if (WindowController.Instance.CurrentWindowIdentifier == WindowIdentifiers.NoWindow)
        {
            WindowController.Instance.ShowBackgroundBlocker();
            if (LT.CurrentWindow == LegendaryTeamWindows.Map)
                LT.CommonUIController.EnergyPanelController.gameObject.SetActive(true);
        }
    }

    private void Game_GuildActivityFeedItemReceived(bool isSuccessful, ActivityFeedItem activityFeedItem)
    {
        if (!isSuccessful || activityFeedItem == null)
            return;

        // A guild's feature changes come this way too; they change no tab.
        var activity = activityFeedItem as GuildMemberActivity;

        // Only join and leave events change the tab layout; any other successful feed item is
        // ignored.
        if (activity != null && (activity.GuildMemberActivityType == GuildMemberActivityTypes.JoinedGuild ||
            activity.GuildMemberActivityType == GuildMemberActivityTypes.LeftGuild))
            ArrangeTabButtonsForCurrentUser();
    }

    #region LeftSlideBox Control
    public void LeftSlideBoxButtonClick()
    {
        // If animation is in process, ignore button clicks. This prevents dircontinuities in animations!
        if (_isAnimated) 
            return;
        // Released only in LeftSlideController_AnimationCompleted.
        _isAnimated = true;

        // The colliders stay disabled for the whole tween and are re-enabled on its completion.
        DisableCurrencyButtonColliders();

        if (!IsOpened)
        {
            WindowController.Instance.ShowBackgroundBlocker();

            // Set chat controller
            if(LT.ChatController.CheckIfMuted())
                LT.ChatController.MuteInputField();
            else
                LT.ChatController.UnmuteInputField();

            //Open menu

            // Set Close button properties
            if (!CloseButtonTransform.gameObject.activeInHierarchy)
                CloseButtonTransform.gameObject.SetActive(true);

            // Turns the close button sprite 180 degrees about the panel's up axis; the close path
            // applies -180, so the two cancel.
            CloseButtonSprite.transform.rotation *= Quaternion.AngleAxis(180, transform.up);

            //Fire sound
            LT.CommonUIController.FireGuiButtonPressed();

            if (MainMenuLeftSlideOpening != null)
                MainMenuLeftSlideOpening();

            IsOpened = true;
            LT.AudioController.PlayGuiAudio(OpenLeftSlideMenuAudioClip, null, 0f, false);

            // Subscribed per slide and removed by the handler itself once its own object's
            // animation completes.
            PanAnimation.AnimationCompleted +=
                LeftSlideController_AnimationCompleted;

            // Target is 575 units to the right of the current position; on completion the Open
            // value selects the opening branch.
            PanAnimation.MoveLocal(gameObject, transform.localPosition,
                transform.position + Vector3.right * 575,
                1, 1, LeanTweenType.easeOutExpo, 0,
                ScreenOperationsAfterAnimate.Open, null);

            // Make left slide window button notification bubble invisible
            LT.MainMenuController.LeftSlideWindowButtonNotificationBubble.gameObject.SetActive(false);
        }
        else
        {
            //Close menu

            // Set Close button properties
            CloseButtonSprite.transform.rotation *= Quaternion.AngleAxis(-180, transform.up);

            // On the map the close button is hidden; in a paused game the pause window is shown
            // again.
            if (LT.CurrentWindow == LegendaryTeamWindows.Map)
                CloseButtonTransform.gameObject.SetActive(false);
            else if (LT.CurrentWindow == LegendaryTeamWindows.Game && LT.GameController.GameIsPaused)
                WindowController.Instance.GetWindowData(WindowIdentifiers.GamePause).WindowTransform.gameObject.SetActive(true);

            if (MainMenuLeftSlideClosing != null)
                MainMenuLeftSlideClosing();

            LT.AudioController.PlayGuiAudio(CloseLeftSlideMenuAudioClip, null, 0f, false);

            PanAnimation.AnimationCompleted +=
                LeftSlideController_AnimationCompleted;

            PanAnimation.MoveLocal(gameObject, transform.localPosition,
                _initialPosition,
                1, 1, LeanTweenType.easeOutExpo, 0,
                ScreenOperationsAfterAnimate.Close, null);

            // The blocker is hidden at once, before the close tween ends.
            WindowController.Instance.HideBackgroundBlocker();
        }
    }

    /// <summary>
    /// Handles the AnimationCompleted event of the LeftSlideController control.
    /// </summary>
    /// <param name="go">The go.</param>
    /// <param name="screenOperationsAfterAnimate">The screen operations after animate.</param>
    void LeftSlideController_AnimationCompleted(GameObject go, ScreenOperationsAfterAnimate screenOperationsAfterAnimate)
    {
        // PanAnimation.AnimationCompleted is static, so completions for other objects arrive here
        // too and are skipped without unsubscribing.
        if (go != gameObject)
            return;
        PanAnimation.AnimationCompleted -=
            LeftSlideController_AnimationCompleted;

        EnableCurrencyButtonColliders();

        if (screenOperationsAfterAnimate == ScreenOperationsAfterAnimate.Close)
        {
            // The bubble hidden on opening returns only when the notification count is above zero.
            if (LT.MainMenuController.LeftSlideNotificationCount > 0)
                LT.MainMenuController.LeftSlideWindowButtonNotificationBubble.gameObject.SetActive(true);

            WindowObject.gameObject.SetActive(false);
            _isAnimated = false;
            transform.position = _initialPosition;

            if (LT.CurrentWindow == LegendaryTeamWindows.Map)
                LT.CommonUIController.EnergyPanelController.gameObject.SetActive(true);
            // IsOpened goes false only here, after the close tween has ended.
            IsOpened = false;

            if (MainMenuLeftSlideClosed != null)
                MainMenuLeftSlideClosed();
        }
        else
        {
            _isAnimated = false;
            WindowObject.gameObject.SetActive(true);

            if (MainMenuLeftSlideOpened != null)
                MainMenuLeftSlideOpened();
        }
    }

    /// <summary>
    /// - Buy Energy Button
    /// - Buy Crystal Button
    /// </summary>
    void DisableCurrencyButtonColliders()
    {
        LT.CommonUIController.EnergyPanelController.AddButton.GetComponent<Collider>().enabled = false;
        LT.CommonUIController.ButtonAddCrystal.GetComponent<Collider>().enabled = false;
    }

    /// <summary>
    /// - Buy Energy Button
    /// - Buy Crystal Button
    /// </summary>
    void EnableCurrencyButtonColliders()
    {
        LT.CommonUIController.EnergyPanelController.AddButton.GetComponent<Collider>().enabled = true;
        LT.CommonUIController.ButtonAddCrystal.GetComponent<Collider>().enabled = true;
    }

    public void ArrangeTabButtonsForCurrentUser()
    {
        // Without a guild, GuildChat is hidden and the other four tabs each move up one slot, e.g.
        // MessageBox from TabLocations[1] to TabLocations[0]; GuildChat's own position is never
        // set here.
        if (LT.GuildController.GuildProfile == null)
        {
            LeftSlideWindowTabController.TabObjects[(int)LeftSlideMenuTabObjects.GuildChat].gameObject.SetActive(false);
            LeftSlideWindowTabController.TabObjects[(int)LeftSlideMenuTabObjects.MessageBox].transform.localPosition = TabLocations[0];
            LeftSlideWindowTabController.TabObjects[(int)LeftSlideMenuTabObjects.GiftRequests].transform.localPosition = TabLocations[1];
            LeftSlideWindowTabController.TabObjects[(int)LeftSlideMenuTabObjects.ClaimGift].transform.localPosition = TabLocations[2];
            LeftSlideWindowTabController.TabObjects[(int)LeftSlideMenuTabObjects.LeftSlideMenuActivities].transform.localPosition = TabLocations[3];
            // Selects the first visible tab in each layout.
            ChangeTab(LeftSlideMenuTabObjects.MessageBox);
        }
        else
        {
            LeftSlideWindowTabController.TabObjects[(int)LeftSlideMenuTabObjects.GuildChat].gameObject.SetActive(true);
            LeftSlideWindowTabController.TabObjects[(int)LeftSlideMenuTabObjects.MessageBox].transform.localPosition = TabLocations[1];
            LeftSlideWindowTabController.TabObjects[(int)LeftSlideMenuTabObjects.GiftRequests].transform.localPosition = TabLocations[2];
            LeftSlideWindowTabController.TabObjects[(int)LeftSlideMenuTabObjects.ClaimGift].transform.localPosition = TabLocations[3];
            LeftSlideWindowTabController.TabObjects[(int)LeftSlideMenuTabObjects.LeftSlideMenuActivities].transform.localPosition = TabLocations[4];
            ChangeTab(LeftSlideMenuTabObjects.GuildChat);
        }
    }

    public void ChangeTab(LeftSlideMenuTabObjects socialTabObject)
    {
        // The switch is deferred through DoAfterFixedUpdate instead of being applied during this
        // call.
        LT.DoAfterFixedUpdate(() =>
        {
            LeftSlideWindowTabController.ChangeTabTo(LeftSlideWindowTabController.TabObjects[(int)socialTabObject]);
        });
    }

    /// <summary>
    /// Values double as indices into TabObjects, so their order must match that array.
    /// </summary>
    public enum LeftSlideMenuTabObjects
    {
        GuildChat = 0,
        MessageBox = 1,
        GiftRequests = 2,
        ClaimGift = 3,
        LeftSlideMenuActivities = 4
    }
    #endregion
}
