/*
 * Runs the main menu screen: it places the party's heroes on stage slots, loads the background
 * from a per-map asset bundle, and keeps the badge markers, the free-spin and chest countdowns and
 * the currency and energy bar positions in step with the windows opened over the menu. Shared
 * state is reached through the LegendaryTeam singleton cached in LT, and most work is driven by
 * events. OnEnable subscribes to window, scroll, tap, loading and store events, and OnDisable
 * removes the recurring ones. Server round trips share one _isInTransaction flag, set before the
 * request and cleared in the response handler. Background loading chains download, load and
 * texture assignment through one-shot handlers that unsubscribe themselves.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Dranolio.PanAssetBundle.Models;
using Assets.Scripts.ConnectionHelper;
using Assets.Scripts.GUI;
using Assets.Scripts.GUI.MainMenu;
using Assets.Scripts.GUI.MainMenu.MainMenu_LeftSlideBox;
using Assets.Scripts.GUI.MainMenu.SpecialOffer;
using Assets.Scripts.GUI.Window;
using LegendaryLibrary.Models.Documents.User;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Models.General.AdSalesData;
using LegendaryLibrary.Models.General.CharacterData;
using LegendaryLibrary.Photon.Events;
using LegendaryLibrary.Photon.Operations;
using UnityEngine;

/// <summary>
/// Public references are expected to be assigned in the Unity inspector; Awake and most handlers
/// dereference them without null checks.
/// </summary>
public class MainMenuController : MonoBehaviour
{
    #region Class Variables

    #region Public Class Variables

    public UITexture MainMenuBackground;
    public HTMLScreen HTMLScreen;
    public WoFController WoFController;
    public Window_MainMenu_GeneralSettings SettingsWindow;
    public Window_MainMenu_Feedback FeedbackWindow;
    public Button_MainMenu_OpenProfileWindow ProfileInformationsWindow;
    public ScrollView_Common MainMenuScrollView;
    public SpecialOfferController SpecialOfferController;
    public ButtonLegendaryTeamOpenWindow VaultButton;
    public ButtonLegendaryTeamOpenWindow ArmoryButton;
    public ButtonLegendaryTeamOpenWindow ConsulButton;
    public ButtonLegendaryTeamOpenWindow GoalsButton;
    public ButtonLegendaryTeamOpenWindow CampaignButton;
    public ButtonLegendaryTeamOpenWindow SkillsButton;
    public Button_MainMenu_LeftSlideBoxOpen SocialButton;
    public Button_MainMenu_GuildButton GuildButton;
    public Button_Map_OpenMapContainerWindows ArenaButton;
    public ButtonMainMenuOpenDailyRewardWindow OpenDailyRewardWindowButton;
    public LegendaryTeamButton RankingButton;
    public LegendaryTeamButton SettingsButton;
    public Button_OpenUpgradeItem UpgradeItemButton;
    public Button_LeftSlide LeftSlideButton;
    public Button_RightSlide RightSlideButton;
    public Button_MainMenu_YangsChest YangsChestButton;
    public List<LegendaryTeamButton> MainMenuButtonList;

    public Transform ProfileScreenTransform;
    public Transform LeftSlideWindowButtonNotificationBubble;
    /// <summary>
    /// Slots for party heroes, indexed by party position; LoadMainMenuElements needs at least as
    /// many slots as there are heroes on the party.
    /// </summary>
    public Transform[] CharacterPlaces;
    public LevelInfoAnimation[] LevelInfoAnimations;
    public UILabel UnclaimedAchievementsNumberlabel;
    public Transform HeroesExclamation;
    public Transform ArmoryExclamation;
    public Transform SkillsExclamation;
    public Transform GuildWaitingForApprovalExclamation;
    public Transform UpgradeItemExclamation;
    public Transform LeftButtonExclamation;
    public Transform RightButtonExclamation;
    /// <summary>
    /// Badge markers of the scrolling button row, filled in Awake and sorted by world x so index 0
    /// is the leftmost; the scroll arrow checks read it to find hidden buttons that carry a badge.
    /// </summary>
    private List<Transform> _exclamationList;
    public UILabel FreeSpinLabel;
    public UILabel LabelLeftSlideWindowButtonNotificationBubble;
    public UIGrid MainMenuRightColumnGrid;

    #endregion

    #region Private Class Variables

    private SpringPanel _draggableSpringPanel;
    public ButtonAnimationController WheelOfFortuneAnimationController;
    public ButtonAnimationController YangsChestButtonAnimationController;
    /// <summary>
    /// Energy bar position used while the insufficient-energy window is open after a failed arena
    /// join; closing that window moves the bar back to zero.
    /// </summary>
    private readonly Vector2 _notEnoughEnergyEnergyBarPos = new Vector2(0, -130);
    private readonly Vector2 _mapStartPosition = new Vector2(-100, -10);

    private static LegendaryTeam _lt;
    private int _leftSlideNotificationCount;
    /// <summary>
    /// Energy panel local position captured in Awake before any layout change, restored in OnEnable
    /// and when the arena selection window closes.
    /// </summary>
    private Vector3 _energyBarInitialPos;
    private TimeSpan _wofUntilNextFreeSpin;
    /// <summary>
    /// While true, taps on the heroes are ignored.
    /// </summary>
    private bool _isTapEventStopped;
    /// <summary>
    /// ShowWofSpinCount checks this before starting a countdown, and FinishWofTimer only stops the
    /// coroutine when it is set.
    /// </summary>
    private bool _isWofCoroutineWorking;
    /// <summary>
    /// Set while the chest countdown runs so FinishYangsChestTimer only stops a running coroutine.
    /// </summary>
    private bool _isYangsCoroutineWorking;
    /// <summary>
    /// Callback passed to FindAndAssignMainMenuBg, run once the background texture is applied,
    /// either at once from the cache or after download and load.
    /// </summary>
    private Action _mainMenuDownloadBgAction;
    /// <summary>
    /// Normalized map id (1 to 25) of the background last requested; 0 until the first request.
    /// </summary>
    private int _stageIDToDownload;
    /// <summary>
    /// Bundle of the previously shown map background, unloaded after the new texture is applied;
    /// null when the map does not change.
    /// </summary>
    private PanABDefinition _stagePanABToUnload;
    /// <summary>
    /// Incremented on each enable once the tutorial reaches MatchFightRewards, reset to zero when a
    /// hero is upgraded or levels up.
    /// </summary>
    private int _characterInfoPanelDisplayCount;
    /// <summary>
    /// Shared guard for arena join, arena leave and reward collection: each refuses to start while
    /// it is set, and each response handler clears it.
    /// </summary>
    private bool _isInTransaction;

    #endregion

    #endregion

    #region Element Properties

    /// <summary>
    /// Lazily caches LegendaryTeam.Instance on first use; being static, the cached value is shared
    /// by every instance of this controller.
    /// </summary>
    public static LegendaryTeam LT { get { return _lt ?? (_lt = LegendaryTeam.Instance); } }

    public int LeftSlideNotificationCount
    {
        get { return _leftSlideNotificationCount; }
        // Negative values are clamped to 0 and hide the bubble. A positive count always updates
        // the label, but the bubble is only turned on when the left slide box is not active in the
        // hierarchy.
        set
        {
            _leftSlideNotificationCount = value;
            if (_leftSlideNotificationCount <= 0)
            {
                _leftSlideNotificationCount = 0;
                LeftSlideWindowButtonNotificationBubble.gameObject.SetActive(false);
            }
            else
            {
                if (!LT.MainMenuLeftSlideBoxController.gameObject.activeInHierarchy)
                    LeftSlideWindowButtonNotificationBubble.gameObject.SetActive(true);
                LabelLeftSlideWindowButtonNotificationBubble.text = _leftSlideNotificationCount.ToString();
            }
        }
    }

    #endregion

    #region Constructors and Destructors

    private void Awake()
    {
        LT.CommonUIController.gameObject.SetActive(true);
        _energyBarInitialPos = LT.CommonUIController.EnergyPanelController.transform.localPosition;
        // Six markers: five button badges plus the achievement count label, whose transform stands
        // for the achievement badge.
        var tempExclamationList = new List<Transform>
        {
            HeroesExclamation,
            ArmoryExclamation,
            SkillsExclamation,
            UpgradeItemExclamation,
            UnclaimedAchievementsNumberlabel.transform,
            GuildWaitingForApprovalExclamation
        };
        // Ordering by world x makes list indexes follow the left-to-right order of the buttons,
        // which CheckLeftOfScroll and CheckRightOfScroll rely on when they map a scroll offset to
        // a button index.
        _exclamationList = tempExclamationList.OrderBy(t => t.position.x).ToList();
    }

    private void Start()
    {
        // Subscribed once per component lifetime rather than in OnEnable, so upgrades and
        // level-ups reset the info panel counter even while the menu is disabled.
        LT.Game.CharacterLevelIncreased += Game_CharacterLevelIncreased;
        LT.Game.UpgradeHeroCompleted += Game_UpgradeHeroCompleted;
        MainMenuScrollView.gameObject.SetActive(true);
        // Menu music starts only when nothing is playing and the game screen is not current; in
        // every other case, including music already playing, the background audio is stopped.
        if (!LT.AudioController.BackgroundAudioSource.isPlaying && LegendaryTeam.Instance.CurrentWindow != LegendaryTeamWindows.Game)
            LT.AudioController.PlayBackgroundAudio(LT.AudioController.MainMenuAudioClip);
        else LT.AudioController.StopBackgroundAudio();
    }

    private void OnEnable()
    {
        // Requests the background of the last cleared stage first; when it is not cached this
        // hides the resource bars and shows a loading panel until the bundle is loaded.
        FindAndAssignMainMenuBg(LT.LastSuccessStageID);
        if (LT.CurrentTutorialStep >= TutorialSteps.MatchFightRewards)
            _characterInfoPanelDisplayCount++;
       
        VallarixGestureManager.OnTap += VallarixGestureManager_OnTap;
        WindowController.WindowOpening += MainMenuController_WindowOpening;
        WindowController.WindowClosing += MainMenuController_WindowClosing;
        LT.VaultController.ItemUpgrade.ItemUpgradeGemsWindow.GemProducingIsFinished += ItemUpgradeGemsWindow_GemProducingIsFinished;
        MainMenuScrollView.CommonScrollViewPositionChanged += CommonScrollView_MainMenuScrollViewPositionChanged;
        LT.CommonUIController.gameObject.SetActive(true);
        LT.CommonUIController.BackButton.SetActive(false);
        LT.CommonUIController.CloseButton.SetActive(false);
        LT.CommonUIController.Background.SetActive(false);
        LT.CommonUIController.AvatarPanelController.gameObject.SetActive(false);
        LT.CommonUIController.EnergyPanelController.transform.localPosition = _energyBarInitialPos;
        // Only hides the bubble here; a positive count keeps whatever visibility the setter last
        // chose.
        if (_leftSlideNotificationCount <= 0)
            LeftSlideWindowButtonNotificationBubble.gameObject.SetActive(false);
        LoadMainMenuElements();
        LT.CommonUIController.ButtonGoOnline.SetActive(LT.Game is OfflineMode);
        ArrangeCurrenyAndEnergyBarsPositions(true);
        if (LT.UserData != null)
        {
            // Deferred through LT.DoAfterFixedUpdate, so the spin label is set after the next
            // fixed update rather than during this call.
            LT.DoAfterFixedUpdate(ShowWofSpinCount);
            ReloadUnclaimedAchievementCount();
            LT.CheckAndSyncOfflineChanges();
            CheckRightOfScroll(MainMenuScrollView.ScrollView.transform.localPosition.x);
            CheckStateOfYangsChest();

            // Special offers need validated store items: if payment is not yet initialized,
            // initialization waits for the store validation event, whose handler unsubscribes
            // itself.
            if (LT.Payment.IsInitialized) SpecialOfferController.Initialize();
            else StoreController.ValidateItemsCompleted += StoreController_ValidateItemsCompleted;
        }

        // While the loading panel is open, profile and resource bar setup waits for loading to
        // finish; otherwise the handler runs now, and its unsubscribe is harmless because nothing
        // was added.
        if (LT.LoadingController.IsLoadingPanelOpened) LT.LoadingController.LoadingCompleted += LoadingController_LoadingCompleted;
        else LoadingController_LoadingCompleted();
    }

    private void StoreController_ValidateItemsCompleted(Dictionary<LegendaryLibrary.Models.General.GameData.PremiumProductType, StoreItemInfo> obj)
    {
        StoreController.ValidateItemsCompleted -= StoreController_ValidateItemsCompleted;
        SpecialOfferController.Initialize();
    }

    void ItemUpgradeGemsWindow_GemProducingIsFinished()
    {
        // The upgrade badge is raised only while the item upgrade window is not open.
        if (!WindowController.Instance.IsWindowOpened(WindowIdentifiers.VaultItemUpgrade))
            UpgradeItemExclamation.gameObject.SetActive(true);
    }

    /// <summary>
    /// Puts the bars into window layout, drops the five recurring subscriptions made in OnEnable,
    /// stops both countdowns so no coroutine writes labels while hidden, and closes the left slide
    /// box if it is open.
    /// </summary>
    private void OnDisable()
    {
        ArrangeCurrenyAndEnergyBarsPositions(false);
        VallarixGestureManager.OnTap -= VallarixGestureManager_OnTap;
        WindowController.WindowOpening -= MainMenuController_WindowOpening;
        WindowController.WindowClosing -= MainMenuController_WindowClosing;
        LT.VaultController.ItemUpgrade.ItemUpgradeGemsWindow.GemProducingIsFinished -= ItemUpgradeGemsWindow_GemProducingIsFinished;
        MainMenuScrollView.CommonScrollViewPositionChanged -= CommonScrollView_MainMenuScrollViewPositionChanged;
        FinishWofTimer();
        FinishYangsChestTimer();
        LT.CommonUIController.EnergyPanelController.gameObject.SetActive(false);
        if (LT.Game is OfflineMode)
            LT.CommonUIController.ButtonGoOnline.SetActive(false);
        if (LT.MainMenuLeftSlideBoxController.IsOpened)
            LT.MainMenuLeftSlideBoxController.LeftSlideBoxButtonClick();
    }

    /// <summary>
    /// Losing focus stops both countdowns; regaining it restarts them from the stored timestamps,
    /// so a count paused in the background is recomputed instead of resumed from a stale value.
    /// </summary>
    void OnApplicationFocus(bool focusStatus)
    {
        if (focusStatus == false)
        {
            FinishWofTimer();
            FinishYangsChestTimer();
        }
        else
        {
            ShowWofSpinCount();
            CheckStateOfYangsChest();
        }

        OpenDailyRewardWindowButton.StopOrResumeDailyRewardTimer(focusStatus);
        // Only offer buttons active in the hierarchy have their timers paused or resumed.
        foreach (SpecialOfferController.SpecialOfferVisualData data in SpecialOfferController.OfferVisualsData)
        {
            if (data.Button.gameObject.activeInHierarchy)
            {
                data.Button.StartOrStopTimer(focusStatus);
            }
        }
    }

    #endregion

    #region Class Methods

    /// <summary>
    /// True only in online mode with user data, when now is after the last login and either the day
    /// of month differs from it or LastLoggedOn still equals RegisteredOn. Example: last login on
    /// the 3rd at 23:00 and now the 4th at 01:00 gives true.
    /// </summary>
    public bool CheckWofFreeSpinRequirements()
    {
        var spinCount = LT.UserData.WoFDailySpin + LT.UserData.WoFFreeSpins;
        return LegendaryTeam.Instance.Game is OnlineMode &&
               LegendaryTeam.Instance.UserData != null &&
               LegendaryTeamUtils.LTDateTimeNow > LegendaryTeam.Instance.UserData.LastLoggedOn &&
               (LegendaryTeamUtils.LTDateTimeNow.Day != LegendaryTeam.Instance.UserData.LastLoggedOn.Day ||
                LegendaryTeam.Instance.UserData.LastLoggedOn == LegendaryTeam.Instance.UserData.RegisteredOn);
    }

    /// <summary>
    /// Returns early without user data. A spin total of zero starts the countdown to the next daily
    /// spin unless one is already running; any spins left show the ready state.
    /// </summary>
    private void ShowWofSpinCount()
    {
        if (LT.UserData == null) return;
        int spinCount = LT.UserData.WoFDailySpin + LT.UserData.WoFFreeSpins;
        if (spinCount == 0 && !_isWofCoroutineWorking)
            StartCoroutine("WofCountDown");
        else SetFreeSpin();
    }
    
    /// <summary>
    /// Counts down to 24 hours after LastWoFDailySpinDate, refreshing the label every second.
    /// Example: last daily spin 20 hours ago gives timeLeft 4:00:00, shown as 04:00:00, 03:59:59
    /// and so on. More than a day elapsed shows the ready state at once. At zero it grants the
    /// daily spin locally by setting WoFDailySpin to 1.
    /// </summary>
    private IEnumerator WofCountDown()
    {
        _isWofCoroutineWorking = true;
        var timeDiff = LegendaryTeamUtils.LTDateTimeNow.Subtract(LT.UserData.LastWoFDailySpinDate);
        if (timeDiff.TotalDays > 1)
        {
            SetFreeSpin();
            yield break;
        }
        var timeLeft = TimeSpan.FromHours(24) - timeDiff;
        while (timeLeft.TotalDays > 0)
        {
            SetFreeSpin(timeLeft);
            yield return new WaitForSeconds(1);
            timeLeft = timeLeft.Subtract(TimeSpan.FromSeconds(1));
        }
        LT.UserData.WoFDailySpin = 1;
        // With WoFDailySpin now 1 the spin total is nonzero, so this shows the ready state instead
        // of starting another countdown.
        ShowWofSpinCount();
        _isWofCoroutineWorking = false;
    }

    /// <summary>
    /// Stopping by method name matches the string-based StartCoroutine call in ShowWofSpinCount;
    /// Unity can only stop a coroutine by name when it was started by name.
    /// </summary>
    private void FinishWofTimer()
    {
        if (_isWofCoroutineWorking)
        {
            StopCoroutine("WofCountDown");
            _isWofCoroutineWorking = false;
        }
    }

    /// <summary>
    /// With a time left, formats it as hh:mm:ss from the Hours, Minutes and Seconds components and
    /// stops the wheel button animation; with null, shows the localized ready text and animates the
    /// button.
    /// </summary>
    public void SetFreeSpin(TimeSpan? timeLeft = null)
    {
        if (timeLeft != null)
        {
            FreeSpinLabel.text = string.Format("{0:00}:{1:00}:{2:00}", timeLeft.Value.Hours, timeLeft.Value.Minutes, timeLeft.Value.Seconds);
            WheelOfFortuneAnimationController.StopAnimations();
        }
        else
        {
            FreeSpinLabel.text = Loc.Common_Ready;
            WheelOfFortuneAnimationController.StartAnimations();
        }
    }

    /// <summary>
    /// Ignored while another round trip is in flight. From the player's third PvP match on (wins
    /// plus losses above 2), and when the ad requirements pass, a loading screen and interstitial
    /// come first and the join is sent from the ad callback; otherwise the request goes out at
    /// once.
    /// </summary>
    public void JoinArenaQueue()
    {
        if (_isInTransaction)
            return;
        _isInTransaction = true;
        if (LT.AdSalesController.CheckAllRequirements(AdTypes.PvPStart) && (LT.UserData.PvpData.WinCount + LT.UserData.PvpData.LossCount) > 2)
        {
            LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Loading);
            LT.AdSalesController.InterstitialShowed += AdSalesController_PvPInterstitialShowed;
            LT.AdSalesController.ShowAdvertisement(AdTypes.PvPStart);
        }
        else
        {
            SendJoinArenaQueueRequestToServer();
        }
    }

    private void AdSalesController_PvPInterstitialShowed(bool isSuccessful)
    {
        // Unsubscribes first so later interstitials do not trigger another join. The join is sent
        // whether or not the ad succeeded, after closing the loading screen when the common
        // information screen is open.
        LT.AdSalesController.InterstitialShowed -= AdSalesController_PvPInterstitialShowed;
        if (WindowController.Instance.IsWindowOpened(WindowIdentifiers.InformationScreenCommon))
        {
            WindowController.Instance.CloseChildWindow(WindowIdentifiers.InformationScreenLoading, VisibleResourceBars.Automatic, SendJoinArenaQueueRequestToServer);
        }
        else
        {
            SendJoinArenaQueueRequestToServer();
        }
    }

    private void SendJoinArenaQueueRequestToServer()
    {
        // Records the energy before the join as the energy panel's previous value.
        LT.CommonUIController.EnergyPanelController.PreviousEnergy = LT.UserData.Energy;
        ((OnlineMode)LT.Game).IsMatchBegun = false;
        // Subscribed before sending so the reply cannot arrive unobserved; the handler filters by
        // operation code and removes itself.
        PhotonGameClient.OperationResponseReceived += JoinArenaQueueResponse;
        PhotonGameClient.Instance.SendOperationRequest(OperationCode.JoinArenaQueue);
    }

    /// <summary>
    /// OperationResponseReceived carries every operation reply, so others are ignored until the
    /// join reply arrives. On success it watches for a duel start, registers a critical
    /// FindOnlineOpponent event request with a timeout value of 20 that is resent on timeout, syncs
    /// energy and server time, switches to online battle mode and shows the versus screen.
    /// </summary>
    private void JoinArenaQueueResponse(OperationCode operationCode, ExitGames.Client.Photon.OperationResponse operationResponse, bool isSuccess)
    {
        if (operationCode != OperationCode.JoinArenaQueue) return;
        Debug.Log("JoinArenaQueueResponse with error code : " + (ErrorCode)operationResponse.ReturnCode);
        PhotonGameClient.OperationResponseReceived -= JoinArenaQueueResponse;
        if (isSuccess)
        {
            LT.CommonUIController.PlayerController.DuelStartRequested += MainMenuController_DuelStartRequested;
            ConnectionHelper.AddEventRequest(EventCode.FindOnlineOpponent, operationCode, operationResponse.Parameters, RequestTypes.Critical, 20, EventOperationsAfterTimeOut.SendAgain);
            // Both times arrive in the response parameters as DateTime tick counts stored as long.
            var joinArenaQueueTime = new DateTime((long) operationResponse[(byte) ParameterCode.JoinArenaQueueTime]);
            var serverTimeStamp = new DateTime((long) operationResponse[(byte) ParameterCode.ServerTimeStamp]);
            LT.UserData.LastEnergyCalculationTime = joinArenaQueueTime;
            LegendaryTeamUtils.ServerTimeStamp = serverTimeStamp;
            LT.Game.CurrentBattleMode = BattleModes.Online;
            // Arena selection is closed first when open, with the versus screen shown from its
            // close callback.
            if (WindowController.Instance.IsWindowOpened(WindowIdentifiers.MapArenaSelection))
                WindowController.Instance.CloseChildWindow(WindowIdentifiers.MapArenaSelection, VisibleResourceBars.Automatic, JoinArenaQueueCompleted);
            else JoinArenaQueueCompleted();
        }
        else
        {
            LT.Game.LatestError = ((ErrorCode) operationResponse.ReturnCode).ToString();
            // Energy errors get a dedicated window, with the energy bar moved to
            // _notEnoughEnergyEnergyBarPos and its add button collider disabled; any other error
            // goes to the general error screen.
            if (LT.Game.LatestError.Equals(ErrorCode.DEPLETED_ENERGY.ToString()) ||
                LT.Game.LatestError.Equals(ErrorCode.INSUFFICIENT_ENERGY.ToString()))
            {
                LT.CommonUIController.EnergyPanelController.transform.localPosition = _notEnoughEnergyEnergyBarPos;
                LT.CommonUIController.EnergyPanelController.AddButton.GetComponent<Collider>().enabled = false;
                WindowController.Instance.OpenChildWindow(WindowIdentifiers.InformationScreenInsufficientEnergy, false, true, VisibleResourceBars.CurrencyEnergy);
            }
            else LT.ShowErrorScreen();
        }
        // Cleared on success and failure alike, after the reply is fully handled.
        _isInTransaction = false;
    }

    void MainMenuController_DuelStartRequested(DuelSources duelSource)
    {
        // One-shot: for league duels the pending FindOnlineOpponent request is dropped; other duel
        // sources leave it registered.
        LT.CommonUIController.PlayerController.DuelStartRequested -= MainMenuController_DuelStartRequested;
        switch (duelSource)
        {
            case DuelSources.LeagueAI:
            case DuelSources.LeagueOnline:
                ConnectionHelper.RemoveEventRequest(EventCode.FindOnlineOpponent);
                break;
        }
    }

    private void JoinArenaQueueCompleted()
    {
        LT.CommonUIController.VersusScreenController.InitializeVersusScreen(true);
    }

    public void LeaveArenaQueue()
    {
        // Also refused while the energy panel animation is running.
        if (_isInTransaction || LT.CommonUIController.EnergyPanelController.IsAnimationWorking)
            return;
        _isInTransaction = true;
        PhotonGameClient.OperationResponseReceived += LeaveArenaQueueResponse;
        PhotonGameClient.Instance.SendOperationRequest(OperationCode.LeaveArenaQueue);
    }

    /// <summary>
    /// On success it drops the pending opponent search, returns to offline battle mode and reopens
    /// arena selection, closing the versus screen first when it is shown. UseFakeScreenShot is set
    /// on both outcomes.
    /// </summary>
    private void LeaveArenaQueueResponse(OperationCode operationCode, ExitGames.Client.Photon.OperationResponse operationResponse, bool isSuccess)
    {
        if (operationCode != OperationCode.LeaveArenaQueue) return;
        PhotonGameClient.OperationResponseReceived -= LeaveArenaQueueResponse;
        if (isSuccess)
        {
            ConnectionHelper.RemoveEventRequest(EventCode.FindOnlineOpponent);
            LT.Game.CurrentBattleMode = BattleModes.Offline;
            if (WindowController.Instance.IsWindowOpened(WindowIdentifiers.VersusScreen))
                LT.CommonUIController.VersusScreenController.CloseVersusScreen(VisibleResourceBars.Automatic, LeaveArenaQueueCompleted);
            else LeaveArenaQueueCompleted();
        }
        else
        {
            LT.Game.LatestError = ((ErrorCode) operationResponse.ReturnCode).ToString();
            LT.ShowErrorScreen();
        }
        _isInTransaction = false;
        WindowController.Instance.UseFakeScreenShot = true;
    }

    private void LeaveArenaQueueCompleted()
    {
        WindowController.Instance.OpenChildWindow(WindowIdentifiers.MapArenaSelection, true, true, VisibleResourceBars.Current);
    }

    /// <summary>
    /// Counts the chest cooldown down in whole seconds. Example: cooldown 3600 and 1200.7 seconds
    /// elapsed give 2400 after flooring, so the label runs from 00:40:00 to 00:00:00 over 2401
    /// one-second steps before switching to the claim text and starting the animation.
    /// </summary>
    IEnumerator StartYangsChestCountdownCoroutine(TimeSpan timeDiff)
    {
        _isYangsCoroutineWorking = true;
        float itemCooldown = LT.YangsChestController.CalculateCooldown() - Mathf.Floor((float)timeDiff.TotalSeconds);

        while (itemCooldown >= 0)
        {
            TimeSpan itemCooldownSpan = TimeSpan.FromSeconds(itemCooldown);
            // The label sits on the Button_MainMenu_YangsChest component of the animation
            // controller's parent, so that hierarchy must stay in place.
            YangsChestButtonAnimationController.transform.parent.GetComponent<Button_MainMenu_YangsChest>().Label.text = string.Format("{0:00}:{1:00}:{2:00}", itemCooldownSpan.Hours,
                itemCooldownSpan.Minutes, itemCooldownSpan.Seconds);
            yield return new WaitForSeconds(1);
            itemCooldown--;
        }

        YangsChestButtonAnimationController.StartAnimations();
        YangsChestButtonAnimationController.transform.parent.GetComponent<Button_MainMenu_YangsChest>().Label.text = Loc.DailyRewards_Claim;
        _isYangsCoroutineWorking = false;
    }

    /// <summary>
    /// Skipped without chest controller or user data. Once elapsed time reaches the cooldown the
    /// button shows the claim text and any running countdown is stopped; otherwise the animation
    /// stops and a countdown starts with the elapsed time.
    /// </summary>
    private void CheckStateOfYangsChest()
    {
        if (LT.YangsChestController == null || LT.UserData == null) return;

        TimeSpan timeDiff = LT.YangsChestController.CalculateTimeDiff();
        if (timeDiff.TotalSeconds >= LT.YangsChestController.CalculateCooldown())
        {
            YangsChestButtonAnimationController.StartAnimations();
            YangsChestButtonAnimationController.transform.parent.GetComponent<Button_MainMenu_YangsChest>().Label.text = Loc.DailyRewards_Claim;
            FinishYangsChestTimer();
        }
        else
        {
            YangsChestButtonAnimationController.StopAnimations();
            StartCoroutine("StartYangsChestCountdownCoroutine", timeDiff);
        }
    }

    private void FinishYangsChestTimer()
    {
        if (_isYangsCoroutineWorking)
        {
            StopCoroutine("StartYangsChestCountdownCoroutine");
            _isYangsCoroutineWorking = false;
        }
    }

    /// <summary>
    /// isMainMenu true gives the menu layout: crystal at (-195,-48), gold at the origin and energy
    /// at (-393,0). False gives the window layout: energy at (-188,0), or at the origin while arena
    /// selection is current, with crystal and gold at y -48 and -52.
    /// </summary>
    public void ArrangeCurrenyAndEnergyBarsPositions(bool isMainMenu)
    {
        if (!isMainMenu && LT != null && LT.CommonUIController != null)
        {
            if ((WindowController.Instance.CurrentWindowIdentifier != WindowIdentifiers.MapArenaSelection))
                LT.CommonUIController.EnergyPanelController.gameObject.transform.localPosition = new Vector3(-188, 0, 0);
            else LT.CommonUIController.EnergyPanelController.gameObject.transform.localPosition = new Vector3(0, 0, 0);

            LT.CommonUIController.CrystalPanelAnimator.gameObject.transform.localPosition = new Vector3(0, -48, 0);
            LT.CommonUIController.GoldPanelAnimator.gameObject.transform.localPosition = new Vector3(0, -52, 0);
        }
        else
        {
            LT.CommonUIController.CrystalPanelAnimator.gameObject.transform.localPosition = new Vector3(-195, -48, 0);
            LT.CommonUIController.GoldPanelAnimator.gameObject.transform.localPosition = new Vector3(0, 0, 0);
            LT.CommonUIController.EnergyPanelController.gameObject.transform.localPosition = new Vector3(-393, 0, 0);
        }
    }

    /// <summary>
    /// Sorts party heroes by level, highest first, and checks the top hero's upgrades. A badge
    /// shows when an upgrade level is within MaxAchievedCharacterLevel, above the level stored
    /// under seenItemSetLevel, and the tutorial is past CampaignState. Example: max level 12, seen
    /// 10, upgrade levels 5, 10 and 11: only 11 qualifies. This method only turns the badge on.
    /// </summary>
    public void CheckForNewItemSetExclamations()
    {
        if (LT.UserData != null && LT.Heroes != null)
        {
            // Subscribed so that a successful account deletion resets the stored seen level to 0.
            LT.Game.DeleteUserCompleted += Settings_DeleteUserCompleted;
            var sortedList = LT.HeroesOnParty.ToList();
            sortedList.Sort(SortHeroLevels);
            var max = sortedList.First();
            var seenItemSetLevel = PlayerPrefs.GetInt("seenItemSetLevel", 0);
            foreach (var upgrade in max.Character.Upgrades)
            {
                var upgradeLevel = upgrade.Value.Level;
                var isItemSetCollected = upgradeLevel <= LT.UserData.MaxAchievedCharacterLevel;

                if (isItemSetCollected && upgradeLevel > seenItemSetLevel && LT.CurrentTutorialStep > TutorialSteps.CampaignState)
                {
                    HeroesExclamation.gameObject.SetActive(true);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Sums unspent points over the party. Example: 2, 0 and 3 show the badge with 5 on its first
    /// child's label; a total of zero hides it.
    /// </summary>
    public void CheckForUnspentSkillExclamations()
    {
        if (LT.UserData != null && LT.Heroes != null)
        {
            int unspentSkillPoints = 0;
            foreach (Hero hero in LT.HeroesOnParty)
            {
                unspentSkillPoints += hero.UnspentSkillPoints;
            }
            SkillsExclamation.gameObject.SetActive(unspentSkillPoints > 0);
            if (unspentSkillPoints > 0)
            {
                SkillsExclamation.GetChild(0).GetComponent<UILabel>().text = unspentSkillPoints.ToString();
            }
        }
    }

    public void CheckForFreeRenewExclamations()
    {
        if (LT.UserData != null && LT.Heroes != null)
        {
            ArmoryExclamation.gameObject.SetActive(LT.ArmoryController.IsFreeRenewAvailable());
        }
    }

    public void CheckForUnclaimedAchievementExclamations()
    {
        ReloadUnclaimedAchievementCount();
    }

    public void CheckExclamations()
    {
        // Refreshes all four badges, skipped entirely without user data or heroes.
        if (LT.UserData != null && LT.Heroes != null)
        {
            CheckForFreeRenewExclamations();
            CheckForNewItemSetExclamations();
            CheckForUnclaimedAchievementExclamations();
            CheckForUnspentSkillExclamations();
        }
    }

    /// <summary>
    /// Estimates how many buttons lie past the right edge of the panel and lights the right arrow
    /// badge when one of them has an active marker. Grid width is one cell per marker plus one,
    /// plus 45. Example: cell width 200 and six markers give 1445; panel width 800 at position -200
    /// gives 1000 visible, so floor(445/200) = 2 and indexes 5 and 4 are checked.
    /// </summary>
    void CheckRightOfScroll(float positionX)
    {
        float gridWidth = (MainMenuScrollView.Grid.cellWidth * (_exclamationList.Count + 1)) + 45;
        float panelWorldWidth = MainMenuScrollView.Panel.width + -positionX;
        int buttonCount = Convert.ToInt32(Math.Floor((gridWidth - panelWorldWidth) / MainMenuScrollView.Grid.cellWidth));
        // Zero hidden buttons hides the badge; a negative count makes the loop run no iterations
        // and leaves the badge unchanged.
        if (buttonCount == 0)
        {
            RightButtonExclamation.gameObject.SetActive(false);
            return;
        }
        for (int i = _exclamationList.Count - 1; i >= _exclamationList.Count - buttonCount; i--)
        {
            // i >= 0 covers counts larger than the list. The badge is turned off only at the last
            // checked index, and only while the view is scrolled left of its origin.
            if (i >= 0 && _exclamationList[i].gameObject.activeInHierarchy)
            {
                RightButtonExclamation.gameObject.SetActive(true);
                break;
            }
            else if (i == _exclamationList.Count - buttonCount && positionX < 0)
                RightButtonExclamation.gameObject.SetActive(false);

        }
    }

    /// <summary>
    /// Counts buttons scrolled past the left edge with 10 units of slack and lights the left arrow
    /// badge if any of those leftmost markers is active. Example: position -450 and cell width 200
    /// give truncate(460/200) = 2, so indexes 0 and 1 are checked. Nonnegative positions or a zero
    /// count hide the badge.
    /// </summary>
    void CheckLeftOfScroll(float positionX)
    {
        if (positionX >= 0)
        {
            LeftButtonExclamation.gameObject.SetActive(false);
            return;
        }
        int buttonCount = Convert.ToInt32(Math.Truncate((-positionX + 10) / MainMenuScrollView.Grid.cellWidth));
        if (buttonCount == 0)
        {
            LeftButtonExclamation.gameObject.SetActive(false);
            return;
        }
        for (int i = 0; i < buttonCount; i++)
        {
            if (i < _exclamationList.Count && _exclamationList[i].gameObject.activeInHierarchy)
            {
                LeftButtonExclamation.gameObject.SetActive(true);
                break;
            }
            else if (i == buttonCount - 1 && positionX > 0)
                LeftButtonExclamation.gameObject.SetActive(false);
        }

    }

    /// <summary>
    /// Comparison for descending level order. Example: levels 7 and 5 return -1, so 7 sorts first;
    /// equal levels return 0.
    /// </summary>
    private int SortHeroLevels(Hero x, Hero y)
    {
        if (x.Level > y.Level)
            return -1;
        if (x.Level == y.Level)
            return 0;
        return 1;
    }

    void Settings_DeleteUserCompleted(bool isSuccessful)
    {
        if (isSuccessful)
            PlayerPrefs.SetInt("seenItemSetLevel", 0);
    }

    public void ItemSetWarningIsSeen()
    {
        // Stores the current max achieved level as seen, so CheckForNewItemSetExclamations later
        // flags only upgrades above it.
        PlayerPrefs.SetInt("seenItemSetLevel", LT.UserData.MaxAchievedCharacterLevel);
        HeroesExclamation.gameObject.SetActive(false);
    }

    /// <summary>
    /// Hides every slot, then moves each party hero's character transform into slot i and resets
    /// its transform, layer, collider, animation speed, color and rotation. It hides shadow,
    /// selection and level marker, records i as its party place, regears it and shows the slot.
    /// Heroes not on the party are regeared too. Nothing is placed when LT.Heroes is null.
    /// </summary>
    public void LoadMainMenuElements()
    {
        if (LT.CommonUIController == null)
            LT.CommonUIController = LT.CommonUIController;
        foreach (Transform place in CharacterPlaces)
            place.gameObject.SetActive(false);
        if (LT.Heroes != null)
        {
            for (int i = 0; i < LT.HeroesOnParty.Count; i++)
            {
                Hero hero = LT.HeroesOnParty[i];
                Transform characterTransform = LT.CharacterTransforms[(int)hero.CharacterId];
                characterTransform.parent = CharacterPlaces[i];
                characterTransform.localPosition = Vector3.zero;
                characterTransform.localScale = Vector2.one;
                characterTransform.gameObject.layer = LayerMask.NameToLayer("MyTeam");
                characterTransform.gameObject.SetActive(true);
                characterTransform.GetComponent<BoxCollider>().enabled = true;
                characterTransform.localRotation = Quaternion.Euler(0, 0, 0);
                LT.Characters[(int)hero.CharacterId].SpineAnimation.state.TimeScale = 1f;
                LT.Characters[(int)hero.CharacterId].SpineAnimation.color = Color.white;
                LT.Characters[(int)hero.CharacterId].SpineAnimation.transform.localRotation = Quaternion.Euler(0, 0, 0);
                LT.Characters[(int)hero.CharacterId].Shadow.gameObject.SetActive(false);
                LT.Characters[(int)hero.CharacterId].Selection.gameObject.SetActive(false);
                LT.Characters[(int)hero.CharacterId].CharacterLevel.gameObject.SetActive(false);
                LT.Characters[(int)hero.CharacterId].CurrentPlaceOnHeroesOnParty = i;
                LegendaryTeamUtils.GearCharacter(LT.Characters[(int)hero.CharacterId]);
                CharacterPlaces[i].gameObject.SetActive(true);
                // The label uses NGUI color tags, giving the level prefix and number one color and
                // the localized short name another; during the Prologue step the level always
                // reads 1.
                if (LT.CurrentTutorialStep != TutorialSteps.Prologue)
                    CharacterPlaces[i].GetComponentInChildren<LevelInfoAnimation>().CharacterInfoLabel.text = string.Format("[{0}]{1} {2}[-] [{3}]{4}[-]",
                        "FFE373FF", Loc.Common_Level_Abrev, hero.Level, "FEF0B8FF",
                       Loc.Get("Common_Small_" + hero.CustomName));
                else
                    CharacterPlaces[i].GetComponentInChildren<LevelInfoAnimation>().CharacterInfoLabel.text = string.Format("[{0}]{1} {2}[-] [{3}]{4}[-]",
                       "FFE373FF", Loc.Common_Level_Abrev, "1", "FEF0B8FF",
                       Loc.Get("Common_Small_" + hero.CustomName));
                // The first two slots draw at depth 5 and later slots at 4, so the first two
                // heroes render above the others.
                if (i < 2)
                    LT.Characters[(int)hero.CharacterId].SpineAnimation.depth = 5;
                else
                    LT.Characters[(int)hero.CharacterId].SpineAnimation.depth = 4;
            }

            if (LT.HeroesOnParty.Count < LT.Heroes.Count)
            {
                foreach (var heroInfo in LT.Heroes)
                    if (heroInfo.Value.IsOnParty == false)
                        LegendaryTeamUtils.GearCharacter(LT.Characters[(int)heroInfo.Value.CharacterId]);
            }
        }
    }

    /// <summary>
    /// One-shot after loading. An online user whose UserId is neither "-1" nor "0" gets the profile
    /// button, the rank item from ArenaReward on, the currency and energy bars and a currency
    /// reload without animation; otherwise profile and bars are hidden.
    /// </summary>
    private void LoadingController_LoadingCompleted()
    {
        LT.LoadingController.LoadingCompleted -= LoadingController_LoadingCompleted;
        if (LT.UserData != null && LT.UserData.UserId != "-1" && LT.UserData.UserId != "0" && LT.Game is OnlineMode)
        {
            ProfileInformationsWindow.gameObject.SetActive(true);
            LT.CommonUIController.RankItem.gameObject.SetActive(LT.CurrentTutorialStep >= TutorialSteps.ArenaReward);
            WindowController.Instance.SetVisibleResourceBars(VisibleResourceBars.CurrencyEnergy);
            LT.CommonUIController.ReloadCurrencyPanel(CurrencyPanelAnimationTypes.NoAnimation);
        }
        else
        {
            ProfileInformationsWindow.gameObject.SetActive(false);
            WindowController.Instance.SetVisibleResourceBars(VisibleResourceBars.None);
        }

        // The add-energy button is enabled from RefillEnergy onward and also at the EquipItems and
        // CompleteTutorial steps.
        if (LT.CurrentTutorialStep >= TutorialSteps.RefillEnergy || LT.CurrentTutorialStep == TutorialSteps.EquipItems || LT.CurrentTutorialStep == TutorialSteps.CompleteTutorial)
            LT.CommonUIController.ButtonEnergyAddMore.EnableAddEnergyButton();
        else LT.CommonUIController.ButtonEnergyAddMore.DisableAddEnergyButton();
    }

    private void Game_UpgradeHeroCompleted(bool isSuccessful, CharacterTypes characterType, PaymentTypes paymentType, int armorID)
    {
        _characterInfoPanelDisplayCount = 0;
    }

    private void Game_CharacterLevelIncreased(bool isSuccessful, CharacterBehaviour characterBehaviour, int level)
    {
        _characterInfoPanelDisplayCount = 0;
    }

    /// <summary>
    /// Acts only while LT.CurrentWindow is Nothing. Any opening window hides the profile button and
    /// switches the bars to window layout. Offline, the go-online button is hidden. Online, arena,
    /// difficulty and versus windows put the energy bar at the origin and set which resource bars
    /// are visible.
    /// </summary>
    private void MainMenuController_WindowOpening(WindowData window)
    {
        if (LT.CurrentWindow != LegendaryTeamWindows.Nothing)
            return;
        ProfileInformationsWindow.gameObject.SetActive(false);
        ArrangeCurrenyAndEnergyBarsPositions(false);
        if (LT.Game is OfflineMode)
        {
            LT.CommonUIController.ButtonGoOnline.SetActive(false);
        }
        else
        {
            if (window.WindowIdentifier == WindowIdentifiers.MapArenaSelection || window.WindowIdentifier == WindowIdentifiers.MapDifficultySelection || window.WindowIdentifier == WindowIdentifiers.VersusScreen)
            {
                LT.CommonUIController.EnergyPanelController.transform.localPosition = Vector2.zero;
                WindowController.Instance.SetVisibleResourceBars(window.WindowIdentifier == WindowIdentifiers.VersusScreen
                    ? VisibleResourceBars.CurrencyEnergy & VisibleResourceBars.Current
                    : VisibleResourceBars.CurrencyEnergy);
            }
        }
    }

    /// <summary>
    /// Same guard as the opening handler. Restores the online or offline buttons, runs the
    /// follow-up for the window that closed, and returns the bars to menu layout once no window is
    /// current.
    /// </summary>
    private void MainMenuController_WindowClosing(WindowData window)
    {
        if (LT.CurrentWindow != LegendaryTeamWindows.Nothing)
            return;
        if (LT.Game is OfflineMode)
        {
            ProfileInformationsWindow.gameObject.SetActive(false);
            LT.CommonUIController.ButtonGoOnline.SetActive(true);
        }
        else
        {
            LT.CommonUIController.ButtonGoOnline.SetActive(false);
            ProfileInformationsWindow.gameObject.SetActive(true);
        }

        if (window.WindowIdentifier == WindowIdentifiers.MainMenuWheelOfFortune)
            ShowWofSpinCount();

        else if (window.WindowIdentifier == WindowIdentifiers.MapArenaSelection)
        {
            LT.CommonUIController.EnergyPanelController.transform.localPosition = _energyBarInitialPos;
            WindowController.Instance.SetVisibleResourceBars(VisibleResourceBars.CurrencyEnergy);
        }

        else if (window.WindowIdentifier == WindowIdentifiers.InformationScreenInsufficientEnergy)
            LT.CommonUIController.EnergyPanelController.transform.localPosition = Vector3.zero;

        else if (window.WindowIdentifier == WindowIdentifiers.VaultItemUpgrade)
        {
            ReloadUnclaimedAchievementCount();
            // The sync runs during UpgradeLegendaryItem only when MaxAchievedMapId is 15, or at
            // any time during EquipItems, since && binds before ||.
            if (LT.CurrentTutorialStep == TutorialSteps.UpgradeLegendaryItem && LT.UserData.MaxAchievedMapId == 15 ||
                LT.CurrentTutorialStep == TutorialSteps.EquipItems) LT.CheckAndSyncOfflineChanges();
        }
        else if (window.WindowIdentifier == WindowIdentifiers.MainMenuYangsChest)
        {
            CheckStateOfYangsChest();
        }
        else if (window.WindowIdentifier == WindowIdentifiers.AuthorizationMenuRegisterWithFacebook)
        {
            // Resource bars come back half a second after this window closes rather than at once.
            LT.DoAfterGivenTime(0.5f, () => { WindowController.Instance.SetVisibleResourceBars(VisibleResourceBars.CurrencyEnergy); });
        }
        if (WindowController.Instance.CurrentWindowIdentifier == WindowIdentifiers.Nothing)
            ArrangeCurrenyAndEnergyBarsPositions(true);

    }

    public void ConfirmationAnswerSelected(bool isConfirmed)
    {
        // One-shot answer to a confirmation screen; a confirmed answer quits the application.
        LT.InformationScreenController.ConfirmationAnswerSelected -= ConfirmationAnswerSelected;
        if (isConfirmed)
            Application.Quit();
    }

    /// <summary>
    /// Converts the tap to world space and raycasts 10 units forward, starting CursorDistance
    /// behind that point, against the MyTeam mask. It plays the main menu animation of the hit
    /// closest to the tap in the XY plane. Starting minDistance at 9999 lets any nearer hit win.
    /// </summary>
    void VallarixGestureManager_OnTap(Vector2 fingerPos)
    {
        if (_isTapEventStopped || Window_Tutorial_TutorialInstructions.IsInstructionWindowActive)
            return;
        float minDistance = 9999;
        CharacterBehaviour result = null;

        Vector3 wp = Camera.main.ScreenToWorldPoint(fingerPos);

        RaycastHit[] hits = Physics.RaycastAll(wp - Constants.CursorDistance, Vector3.forward, 10, Constants.LayerMyTeam);
        foreach (RaycastHit hit in hits)
        {
            float distance = Vector2.Distance(hit.transform.position, wp);
            if (distance < minDistance)
            {
                result = hit.transform.GetComponent<CharacterBehaviour>();
                minDistance = distance;
            }
        }

        if (result != null)
            result.MainMenuAnimation();
    }

    private void CommonScrollView_MainMenuScrollViewPositionChanged(float positionX)
    {
        // Each scroll move rechecks both arrow badges.
        CheckLeftOfScroll(positionX);
        CheckRightOfScroll(positionX);
    }

    public void CollectReward()
    {
        // Refused while a round trip or a currency animation is running. Gold and crystal are
        // recorded before the request so the currency panel can animate from them to the new
        // totals.
        if (_isInTransaction || LT.CommonUIController.IsAnimationWorking)
            return;
        _isInTransaction = true;
        LT.CommonUIController.PreviousGold = LT.UserData.Gold;
        LT.CommonUIController.PreviousCrystal = LT.UserData.Crystal;
        LT.Game.CollectRewardsCompleted += CollectRewardsCompleted;
        LT.Game.CollectRewards();
    }

    private void CollectRewardsCompleted(bool isSuccessful, int day)
    {
        // Clears the transaction flag first. Failure closes the child window and shows the
        // reward-unavailable message; success plays the increase animation and closes the window
        // only when it finishes.
        LT.Game.CollectRewardsCompleted -= CollectRewardsCompleted;
        _isInTransaction = false;
        if (!isSuccessful)
        {
            WindowController.Instance.CloseChildWindow(VisibleResourceBars.Automatic);
            LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, Loc.InformationScreen_UserDailyRewardNotAvailable);
        }
        else
        {
            CommonUIController.IncreaseCurrencyAnimationFinished += CommonUIController_IncreaseCurrencyAnimationFinished;
            LT.CommonUIController.ReloadCurrencyPanel(CurrencyPanelAnimationTypes.IncreaseBoth);
        }
    }

    void CommonUIController_IncreaseCurrencyAnimationFinished()
    {
        // One-shot. Before the StageMap tutorial step, the profile button and resource bars are
        // hidden again after the reward.
        CommonUIController.IncreaseCurrencyAnimationFinished -= CommonUIController_IncreaseCurrencyAnimationFinished;
        WindowController.Instance.CloseChildWindow(VisibleResourceBars.Automatic);
        if (LT.CurrentTutorialStep < TutorialSteps.StageMap)
        {
            ProfileInformationsWindow.gameObject.SetActive(false);
            WindowController.Instance.SetVisibleResourceBars(VisibleResourceBars.None);
        }
    }

    /// <summary>
    /// The count label's parent is the badge, shown only for a positive count. The label's
    /// transform is one of the scroll markers, so the right arrow badge is rechecked afterwards.
    /// </summary>
    public void ReloadUnclaimedAchievementCount()
    {
        if (AchievementController.Current != null)
        {
            UnclaimedAchievementsNumberlabel.text = AchievementController.Current.GetUnclaimedAchievementCount().ToString();
            UnclaimedAchievementsNumberlabel.transform.parent.transform.gameObject.SetActive(AchievementController.Current.GetUnclaimedAchievementCount() > 0);
            CheckRightOfScroll(MainMenuScrollView.ScrollView.transform.localPosition.x);
        }
    }

    public void ReloadLeftSideBubbleCount()
    {
        if (LT.CommonUIController == null) LT.CommonUIController = LT.CommonUIController;
        // Total of gift send and claim messages, inbox messages and new activities, written
        // through LeftSlideNotificationCount so clamping and bubble visibility apply.
        LeftSlideNotificationCount = LT.CommonUIController.GiftController.FacebookSendGiftMessageCount +
                                     LT.CommonUIController.GiftController.FacebookClaimGiftMessageCount +
                                     LT.CommonUIController.InboxController.MessageCount +
                                     LT.CommonUIController.PlayerController.NewActivityCount;
    }

    public void UpdateLeftSlideBubbleCount()
    {
        // Shows one more than the stored count without changing it or the bubble's visibility; the
        // next write to LeftSlideNotificationCount overwrites the label.
        var labelValue = LeftSlideNotificationCount + 1;
        LabelLeftSlideWindowButtonNotificationBubble.text = labelValue.ToString();
    }

    /// <summary>
    /// Normalizes mapID to 1 when outside 1 to 25. If map_&lt;id&gt; is already downloaded the
    /// texture is applied and actionToInvoke runs at once. Otherwise the resource bars are hidden,
    /// a small loading panel is shown and the bundle is downloaded, with the rest carried on by the
    /// download and load handlers.
    /// </summary>
    public void FindAndAssignMainMenuBg(int mapID, Action actionToInvoke = null)
    {
        // Picks the previous map's bundle for unloading when one was requested before and the
        // normalized new id differs. Example: previous 3 and mapID 30 (normalized to 1) unload
        // map_3 after map_1 is shown; previous 3 and mapID 3 keep it.
        _stagePanABToUnload = _stageIDToDownload != 0 && (mapID <= 0 || mapID > 25 ? 1 : mapID) != _stageIDToDownload ?
            LT.AssetBundleController.FindAssetBundleOfMap("map_" + _stageIDToDownload) : null;
        // A second call before a pending download finishes replaces the stored callback.
        _mainMenuDownloadBgAction = actionToInvoke;
        _stageIDToDownload = mapID;
        if (_stageIDToDownload <= 0 || _stageIDToDownload > 25)
            _stageIDToDownload = 1;
        if (LT.PanAssetBundle.DownloadedTextures.ContainsKey("map_" + _stageIDToDownload))
        {
            SetMainMenuTexture(_stageIDToDownload);
            if (_mainMenuDownloadBgAction != null)
                _mainMenuDownloadBgAction();
            return;
        }

        WindowController.Instance.SetVisibleResourceBars(VisibleResourceBars.None);
        LT.LoadingController.ShowLoadingPanel(LoadingScreenTypes.Small, false, true);

        LT.PanAssetBundle.ABDownloaded += MainMenuController_BgDownloaded;
        LT.PanAssetBundle.DownloadAB(LT.AssetBundleController.FindAssetBundleOfMap("map_" + _stageIDToDownload), PanABPackageIdentifiers.ContinentTextures);
    }

    void MainMenuController_BgDownloaded(PanABDefinition panAbDefinition)
    {
        // One-shot: switches to waiting for the load event and starts loading 0.1 seconds later.
        LT.PanAssetBundle.ABDownloaded -= MainMenuController_BgDownloaded;
        LT.PanAssetBundle.ABLoaded += MainMenuController_BgLoaded;
        LT.DoAfterGivenTime(0.1f, () => { LT.PanAssetBundle.LoadAB(panAbDefinition); });
    }

    void MainMenuController_BgLoaded(PanABDefinition panAbDefinition)
    {
        // Applies the texture for the id stored at request time, hides the loading panel, restores
        // the currency and energy bars for an online user and runs the stored callback.
        LT.PanAssetBundle.ABLoaded -= MainMenuController_BgLoaded;
        SetMainMenuTexture(_stageIDToDownload);
        LT.LoadingController.HideLoadingPanel();
        if (LT.UserData != null && LT.Game is OnlineMode)
            WindowController.Instance.SetVisibleResourceBars(VisibleResourceBars.CurrencyEnergy);
        if (_mainMenuDownloadBgAction != null)
            _mainMenuDownloadBgAction();
    }

    private void SetMainMenuTexture(int mapID)
    {
        // Besides setting the texture, this opens the left slide box one second later when the
        // social panel was requested and clears that request. It also unloads the previous map
        // bundle chosen in FindAndAssignMainMenuBg.
        MainMenuBackground.mainTexture = LT.PanAssetBundle.DownloadedTextures["map_" + mapID];
        if (LT.CommonUIController.PlayerController.OpenSocialPanel)
        {
            LT.DoAfterGivenTime(1, () => { LT.MainMenuLeftSlideBoxController.LeftSlideBoxButtonClick(); });
            LT.CommonUIController.PlayerController.OpenSocialPanel = false;
        }
        if (_stagePanABToUnload != null)
            LT.PanAssetBundle.UnloadAB(_stagePanABToUnload);
    }

    #endregion
}
