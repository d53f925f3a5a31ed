/*
 * Central singleton for the game. Awake publishes Instance, loads the language setting and
 * installs an OnlineMode. Start loads audio settings and listens for Photon master-server events.
 * Once the master connection is up, GameLoaded reads the saved access token and logs in. A
 * successful login waits for AssetBundlesLoaded, after which CompleteUserDataOperations,
 * GameStartMenuOperations and StartMainMenu lead to the main menu. Main windows switch through
 * OpenWindow, which closes child windows, fades to black, swaps the active window object at the
 * fade midpoint and then raises MainWindowChanged. Most steps are one-shot handlers that detach
 * themselves.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using LegendaryLibrary.Photon.Operations;

using System;
using System.Text;
using Assets.Scripts.GUI.Store.StoreHelpers;

using Newtonsoft.Json;

using Assets.Dranolio.PanAssetBundle;
using Assets.Dranolio.PanAssetBundle.Models;
using Assets.Dranolio.PanLog;
using Assets.Scripts;
using Assets.Scripts.AI;
using Assets.Scripts.ConnectionHelper;
using Assets.Scripts.GamePlay;
using Assets.Scripts.GUI.Window;
using LegendaryLibrary;
using LegendaryLibrary.Models.Documents.User;
using Assets.Scripts.GUI.Map;
using Assets.Scripts.GUI.Map.Cloud;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Models.General.CharacterData;
using LegendaryLibrary.Models.General.GameData;
using LegendaryLibrary.Models.General.MapData;
using LegendaryLibrary.Models.General.RewardData;
using LegendaryLibrary.Models.General.SkillData;
using LegendaryLibrary.Models.General.Activity;

/// <summary>
/// Inspector-wired hub for the scene's controllers. Other classes reach everything here through the
/// static Instance. Most methods dereference these references directly, so the scene must assign
/// them before Start runs.
/// </summary>
public class LegendaryTeam : MonoBehaviour
{
    public Camera Camera;
    public AuthorizationMenuController AuthorizationMenuController;
    public Window_Game_OnlineOffline OnlineOfflineDifferences;
    public TutorialManager TutorialController;
    public CommonUIController CommonUIController;
    public MainMenuController MainMenuController;
    public SkillsController SkillsController;
    public ConsulController ConsulController;
    public ArmoryController ArmoryController;
    public VaultController VaultController;
    public GameController GameController;
    public MapController MapController;
    public StoreController StoreController;
    public GoalsController GoalsController;
    public InformationScreenController InformationScreenController;

    public InventorySystemRoot InventorySystemRoot;
    public PanConsole PanConsole;

    public AIController AIController;
    public AiCommander AiCommander;
    public AdjustController AdjustController;
    public AudioController AudioController;
    public LoadingController LoadingController;
    public EternalController EternalController;
    public Transform HudFps;
    public AdSalesController AdSalesController;
    public ProfileController ProfileController;
    public OthersProfileScreenController OthersProfileScreenController;
    public OthersProfile OthersProfile;
    public ActivityTabController ActivityTabController;
    public RankingController RankingController;
    public MainMenu_LeftSlideBoxController MainMenuLeftSlideBoxController;
    public ChatController ChatController;
    public GuildController GuildController;
    public StageTaskController StageTaskController;
    public YangsChestController YangsChestController;
    public LevelSelectionController LevelSelectionController;
    public ContinentRewardController ContinentRewardController;
    public CloudController CloudController;
    public ArenaSelectionController ArenaSelectionController;
    public DebugChangeRank DebugChangeRank;

    #region Constants

    public static readonly string Version = "0.0.1";
    public static int FileSystemVersion = 1;

    /// <summary>
    /// Backing field for CurrentWindow. Assign through the property so PreviousWindow and the
    /// inventory-slot clearing stay in step.
    /// </summary>
    private LegendaryTeamWindows _currentWindow;
    /// <summary>
    /// Static so the TimeStopped property can be read without an instance. Its setter still needs
    /// Instance and its GameController.
    /// </summary>
    private static bool _timeStopped = false;
    private int _lastSuccessStageID;
    /// <summary>
    /// Backing field for CurrentTutorialStep. Writing it directly would skip the
    /// TutorialStepChanged notification.
    /// </summary>
    private LegendaryLibrary.Models.General.TutorialSteps _currentTutorialStep;

    #endregion

    #region Events

    public event Action<LegendaryLibrary.Models.General.TutorialSteps> TutorialStepChanged;
    public event Action CloseSubwindowButtonClicked;
    public event Action EscapeButtonPressed;
    public event Action<AudioStatus> SoundStatusChanged;
    public event Action<AudioStatus> MusicStatusChanged;
    public event Action<float> SoundVolumeChanged;
    public event Action<float> MusicVolumeChanged;
    public event Action AssetBundlesLoaded;
    public event Action<LegendaryTeamWindows> MainWindowOpening;
    public event Action<LegendaryTeamWindows> MainWindowChanged;
    /// <summary>
    /// Static because listeners may subscribe before any LegendaryTeam exists. It is raised once at
    /// the end of Awake, after Instance and the core services are set.
    /// </summary>
    public static event Action<LegendaryTeam> InstanceCreated;
    public event Action ResolutionChanged;
    public event Action ResolutionChangingStarted;

    #endregion

    /// <summary>
    /// Freezes or resumes Spine animation on every character the GameController has on screen. It
    /// touches only animation time scales, not Unity's Time.timeScale.
    /// </summary>
    public static bool TimeStopped
    {
        get { return _timeStopped; }
        set
        {
            _timeStopped = value;

            if (_timeStopped)
            {
                // When stopping, a boss that is mid-transformation keeps its time scale, so its
                // transformation animation carries on while everything else is frozen.
                foreach (var character in Instance.GameController.CharactersOnScreen)
                {
                    if (character is BossBehaviour && (character as BossBehaviour).IsInTransformation)
                        continue;

                    character.SpineAnimation.state.TimeScale = 0;
                }
            }
            else
            {
                // Resuming sets the scale to 1 for all characters, including any boss that was
                // skipped when stopping.
                foreach (var character in Instance.GameController.CharactersOnScreen)
                {
                    character.SpineAnimation.state.TimeScale = 1;
                }
            }

        }
    }

    public PanLog Log = new PanLog("LT", DebugLevels.Error);
    public SocialController SocialControl;

    public LegendaryTeamWindows PreviousWindow { get; set; }

    /// <summary>
    /// Setting this records the old value in PreviousWindow and empties the inventory slot list, so
    /// slots gathered for one window do not carry over to the next.
    /// </summary>
    public LegendaryTeamWindows CurrentWindow
    {
        get { return _currentWindow; }
        set
        {
            PreviousWindow = _currentWindow;

			if (InventorySystemRoot != null && InventorySystemRoot.InventorySlots != null)
				InventorySystemRoot.InventorySlots.Clear();
			
			_currentWindow = value; 
        }
    }

    /// <summary>
    /// When not None, OpenWindow ignores every non-forced request except one for this window. The
    /// value Disabled blocks all non-forced requests.
    /// </summary>
    public LegendaryTeamWindows ForcedWindow = LegendaryTeamWindows.None;

    public static LegendaryTeam Instance { get; private set; }

    /// <summary>
    /// Set on quit so that DoAfterFixedUpdate stops starting coroutines while the application is
    /// shutting down.
    /// </summary>
    private bool _isAppQuiting;

    /// <summary>
    /// False until MainMenuWindowOpenedAfterAuth runs and again after LogOut. Many login-result
    /// branches treat a login differently depending on whether the game was already running.
    /// </summary>
    public bool IsGameAlreadyStarted;
    /// <summary>
    /// Set once, at the first CheckABsToOpenMainMenu call. Later calls go straight to StartMainMenu
    /// without downloading again.
    /// </summary>
    public bool IsInitialAssetsAlreadyDownloaded;
    public bool IsTutorialSkipped;
    /// <summary>
    /// While true, reconnect and go-online paths log the user out instead of logging in again.
    /// GameStartMenuOperations clears it in online mode.
    /// </summary>
    public bool IsSimultaneousLogin;

    public string DevicePlatform;

    public MapModes SelectedMapMode;
    public int LevelToLoaded;

    #region Item Change

    public bool CanChangeItem = true;
    public DeviceTypes CurrentDeviceType;
    public InsufficentCrystal InsufficentCrystal;
    public InsufficentGold InsufficentGold;
    public InsufficentEnergy InsufficentEnergy;
    public bool IsDailyRewardScreenOpened;

    #endregion

    /// <summary>
    /// The getter reads the field only when it is positive. Otherwise it falls back to PlayerPrefs,
    /// or derives a value from the user data without caching it in the field.
    /// </summary>
    public int LastSuccessStageID
    {
        get
        {
            if (_lastSuccessStageID <= 0)
            {
                // With a stored key, or with no user data to derive from, the stored value is
                // returned, or 1 when there is none.
                if (PlayerPrefs.HasKey("LastSuccessStageID") || UserData == null)
                    return PlayerPrefs.GetInt("LastSuccessStageID", 1);

                // Example: no stored key and MaxAchievedMapId 7 gives 7, which is written to
                // PlayerPrefs so the next read takes the earlier branch. A MaxAchievedMapId of 0
                // gives 1.
                var stageId = UserData.MaxAchievedMapId != 0 ? UserData.MaxAchievedMapId : 1;

                PlayerPrefs.SetInt("LastSuccessStageID", stageId);
                return stageId;
            }

            return _lastSuccessStageID;
        }
        set
        {
            // The field is always updated, but it is persisted only when user data is loaded.
            // Before login the value lives only in memory.
            _lastSuccessStageID = value;

            if (UserData == null)
                return;

            PlayerPrefs.SetInt("LastSuccessStageID", _lastSuccessStageID);
        }
    }

    public LegendaryLibrary.Models.General.TutorialSteps CurrentTutorialStep 
    {
        get { return _currentTutorialStep; }
        set
        {
            _currentTutorialStep = value;

            if (TutorialStepChanged != null)
            {
                TutorialStepChanged(value);
            }
        }
    }
    public string PreregistrationUserName { get; set; }

    public Dictionary<ClientEnvironment, UrlAddress> LTUrlAdresses { get; set; }

    public Dictionary<int, string> OfflineAccounts { get; set; }
    public Dictionary<int, LegendaryLibrary.Models.General.ItemData.Item> Items { get; set; }
    public Dictionary<int, CharacterBehaviour> Characters { get; set; }
    public Dictionary<int, CharacterBehaviour> EnemyCharacters { get; set; }
    public Dictionary<int, Transform> CharacterTransforms { get; set; }
    public Dictionary<int, LegendaryLibrary.Models.Documents.User.Hero> Heroes { get; set; }
    public Dictionary<int, LegendaryLibrary.Models.General.MapData.Stage> Stages { get; set; }
    public Dictionary<int, LegendaryLibrary.Models.General.CharacterData.Enemy> Enemies { get; set; }
    public Dictionary<string, LegendaryLibrary.Models.General.AchievementsData.BaseAchievement> Achievements { get; set; }
    public Dictionary<int, SkillInfo> SkillInfos { get; set; }

    public Dictionary<string, PanABDefinition> ABVersionData { get; set; }
    public List<LegendaryLibrary.Models.Documents.User.Hero> HeroesOnParty { get; set; }
    public List<ActivityFeedItem> Activities { get; set; }
    public Dictionary<int, LegendaryLibrary.Models.General.WoFPrize> WoFPrizes { get; set; }
    public List<InGameRewardContent> YangChestRewards { get; set; }
    public LegendaryLibrary.Models.Documents.User.UserData UserData { get; set; }

    public Stat BaseStats { get; set; }
    public Stat UpgradeStats { get; set; }

    public GameServerConstants GameServerConstants { get; set; }

    public int[] ExperienceTable
    {
        get;
        set;
    }

    public static float DragFactor { get; set; }

    public int MajorVersion { get; set; }

    public int MinorVersion { get; set; }

    //ITEM WINDOW RELATED VARIABLES
    public int CrystalsToBeSold { get; set; }

    /// <summary>
    /// All three option getters read UserData.GameOptions and report false when no user is loaded
    /// or the option key has not been added yet. UserDataGameSettings_UserDataReceived adds any
    /// missing keys.
    /// </summary>
    public bool IsAvatarPanelOpened
    {
        get
        {
            if (UserData == null || !UserData.GameOptions.ContainsKey(UserGameOptions.AvatarPanel))
            {
                return false;
            }

            return UserData.GameOptions[UserGameOptions.AvatarPanel];
        }
    }

    public bool IsHealPadOpened
    {
        get
        {
            if (UserData == null || !UserData.GameOptions.ContainsKey(UserGameOptions.HealPad))
            {
                return false;
            }

            return UserData.GameOptions[UserGameOptions.HealPad];
        }
    }

    public bool IsTapToMoveOrAttackOpened
    {
        get
        {
            if (UserData == null || !UserData.GameOptions.ContainsKey(UserGameOptions.TapToMoveOrAttack))
            {
                return false;
            }

            return UserData.GameOptions[UserGameOptions.TapToMoveOrAttack];
        }
    }

    #region Login Operations

    public string LoginId { get; set; }
    public string Secret { get; set; }
    public string AccessToken { get; set; }
    public string PreviousPlatformUserID { get; set; }
    /// <summary>
    /// Pending changes made while offline. They are stored per user ID in PlayerPrefs and pushed to
    /// the server by CheckAndSyncOfflineChanges.
    /// </summary>
    public List<LegendaryLibrary.Models.General.OfflineChange> OfflineChanges { get; private set; }

    #endregion

    #region Game Modes

    public GameMode Game
    {
        // Falls back to the OnlineMode component when no mode has been assigned yet.
        get { return _game ?? GetComponent<OnlineMode>(); }
        set
        {
            // The achievement controller is disabled before the swap and re-enabled after it, so
            // its OnDisable runs with the old mode still in place and its OnEnable with the new
            // one.
            if (AchievementController.Current != null)
            {
                AchievementController.Current.OnDisable();
            }

            _game = value;

            if (AchievementController.Current != null)
            {
                AchievementController.Current.OnEnable();
            }
        }
    }

    /// <summary>
    /// Set during LogOut and cleared when the master connection is re-established. While true,
    /// game-client connection failures are ignored instead of retried.
    /// </summary>
    public bool Logout
    {
        get;
        set;
    }

    private GameMode _game;
    #endregion

    #region Payment System

    public PaymentBase Payment { get; private set; }

    public PaymentHelper PaymentHelper { get; set; }

    #endregion

    public PanOGS PanOgs { get; private set; }

    public PanAssetBundle PanAssetBundle { get; private set; }

    public AssetBundleController AssetBundleController { get; private set; }

    #region Facebook

    public string FacebookEmail { get; private set; }

    #endregion

    public UILabel ActiveGoldLabel
    {
        get;
        set;
    }

    public UILabel ActiveCrystalLabel
    {
        get;
        set;
    }
    public bool IsNotificationsEnable { get; set; }

    public PlatformTypes PlatformType
    {
        // When user data is loaded it is the source of truth and the setter writes through to it.
        // Otherwise the private field holds the value.
        get { return UserData != null ? UserData.PlatformType : _platformType; }
        set
        {
            _platformType = value;

            if (UserData != null)
                UserData.PlatformType = _platformType;
        }
    }

    /// <summary>
    /// True after a successful login or registration has hooked CompleteUserDataOperations to
    /// AssetBundlesLoaded. Cleared on failure and on logout.
    /// </summary>
    public bool IsUserDataEventListenedSuccessfully { get; private set; }

    private AudioStatus _soundStatus;
    public AudioStatus SoundStatus
    {
        get
        {
            return _soundStatus;
        }

        // Updates the shared label and sprite names in Constants: the current names show the
        // active state and the converse names show the opposite. It then notifies listeners and
        // rewrites generalSettings.json.
        set
        {
            _soundStatus = value;

            // Only On and Off update the Constants names. Any other value still fires the event
            // and saves.
            switch (_soundStatus)
            {
                case AudioStatus.On:
                    Constants.CurrentSoundStatusLabel = Constants.SoundOnLabel;
                    Constants.CurrentSoundStatusSpriteName = Constants.SoundOnSpriteName;
                    Constants.ConverseSoundStatusSpriteName = Constants.SoundOffSpriteName;
                    Constants.ConverseInGameSoundStatusSpriteName = Constants.SoundOffInGameSpriteName;
                    Constants.CurrentInGameSoundStatusSpriteName = Constants.SoundOnInGameSpriteName;
                    break;
                case AudioStatus.Off:
                    Constants.CurrentSoundStatusLabel = Constants.SoundOffLabel;
                    Constants.CurrentSoundStatusSpriteName = Constants.SoundOffSpriteName;
                    Constants.ConverseSoundStatusSpriteName = Constants.SoundOnSpriteName;
                    Constants.ConverseInGameSoundStatusSpriteName = Constants.SoundOnInGameSpriteName;
                    Constants.CurrentInGameSoundStatusSpriteName = Constants.SoundOffInGameSpriteName;
                    break;
            }

            FireSoundStatusChanged(_soundStatus);
            SaveGeneralSettings();
        }
    }

    private AudioStatus _musicStatus;
    public AudioStatus MusicStatus
    {
        get
        {
            return _musicStatus;
        }

        // Same pattern as SoundStatus, applied to the music labels and sprites.
        set
        {
            _musicStatus = value;

            switch (_musicStatus)
            {
                case AudioStatus.On:
                    Constants.CurrentMusicStatusLabel = Constants.MusicOnLabel;
                    Constants.CurrentMusicStatusSpriteName = Constants.MusicOnSpriteName;
                    Constants.ConverseMusicStatusSpriteName = Constants.MusicOffSpriteName;
                    Constants.ConverseInGameMusicStatusSpriteName = Constants.MusicOffInGameSpriteName;
                    Constants.CurrentInGameMusicStatusSpriteName = Constants.MusicOnInGameSpriteName;
                    break;
                case AudioStatus.Off:
                    Constants.CurrentMusicStatusLabel = Constants.MusicOffLabel;
                    Constants.CurrentMusicStatusSpriteName = Constants.MusicOffSpriteName;
                    Constants.ConverseMusicStatusSpriteName = Constants.MusicOnSpriteName;
                    Constants.ConverseInGameMusicStatusSpriteName = Constants.MusicOnInGameSpriteName;
                    Constants.CurrentInGameMusicStatusSpriteName = Constants.MusicOffInGameSpriteName;
                    break;
            }

            FireMusicStatusChanged(_musicStatus);
            SaveGeneralSettings();
        }
    }

    private float _soundVolume;
    public float SoundVolume
    {
        get
        {
            return _soundVolume;
        }

        // Every assignment notifies listeners and writes the settings file, including each
        // assignment made while loading.
        set
        {
            _soundVolume = value;
            FireSoundVolumeChanged(_soundVolume);

            SaveGeneralSettings();
        }
    }

    private float _musicVolume;
    public float MusicVolume
    {
        get
        {
            return _musicVolume;
        }

        set
        {
            _musicVolume = value;
            FireMusicVolumeChanged(_musicVolume);

            SaveGeneralSettings();
        }
    }
    #region Atlases for Rotated Images

    public UIAtlas AtlasGladiator;
    public UIAtlas AtlasPaladin;
    public UIAtlas AtlasWizard;
    public UIAtlas AtlasMonk;
    public UIAtlas AtlasSinlord;
    public UIAtlas AtlasAssassin;
    public UIAtlas AtlasHunter;
    public UIAtlas AtlasPriest;

    #endregion

    /// <summary>
    /// Fallback platform used by PlatformType while no user data is loaded.
    /// </summary>
    private PlatformTypes _platformType;

    /// <summary>
    /// Set by GoOnline and cleared when authentication completes. While set, GameLoaded does
    /// nothing, and a disconnect sends the player back to offline mode.
    /// </summary>
    private bool _isGoingOnlineFromOffline;
    /// <summary>
    /// Latch that lets a burst of connection failures show the failure UI only once. It is reset on
    /// Try Again, on a successful master connection and in GoOffline.
    /// </summary>
    private bool _isConnectionAlreadyFailed;
    /// <summary>
    /// Holds the label text captured by ArrangeFullScreenLabel before it is overwritten.
    /// </summary>
    private string _fullScreenString;
    private int _oldWidth;
    private int _oldHeight;

    #region UnityMethods

    /// <summary>
    /// Runs before any Start, so other components can rely on Instance from their own Start onward.
    /// </summary>
    private void Awake()
    {
        Log.Write("LegendaryTeam.cs: Awake", string.Empty);

        // Set first because the property setters called below, and the controllers they notify,
        // may read LegendaryTeam.Instance.
        Instance = this;

        LoadSettings();

        IsUserDataEventListenedSuccessfully = false;

        // Goes through the property setter, so PreviousWindow receives the default value of
        // _currentWindow.
        CurrentWindow = LegendaryTeamWindows.MainMenu;
        // An OnlineMode is added here. GoOffline later swaps to an OfflineMode component and
        // LogOut swaps back.
        Game = gameObject.AddComponent<OnlineMode>();

        // Null marks that no hero set has been loaded. GameLoaded deserializes the bundled heroes
        // only in that case.
        Heroes = null;
        HeroesOnParty = new List<LegendaryLibrary.Models.Documents.User.Hero>();
        Activities = new List<ActivityFeedItem>();

        OfflineChanges = new List<OfflineChange>();

        EnemyCharacters = new Dictionary<int, CharacterBehaviour>();
        SocialControl = SocialController.Initialize();

        PanOgs = PanOGS.Initialize();
        Payment = PaymentBase.Initialize();
        PaymentHelper = PaymentHelper.Initialize();

        //Asset Bundles - Internal
        PanAssetBundle = GameObject.FindGameObjectWithTag("PanAssetBundle").GetComponent<PanAssetBundle>();
        // Both asset-bundle components live on the object tagged PanAssetBundle. The scene must
        // contain it, or these lookups throw.
        AssetBundleController = GameObject.FindGameObjectWithTag("PanAssetBundle").GetComponent<AssetBundleController>();

        //Target Frame Rate
        Application.targetFrameRate = 60;

        if (InstanceCreated != null)
            InstanceCreated(this);
    }

    /// <summary>
    /// One-shot handler attached by FightAgain. It joins the arena queue when the main menu becomes
    /// active, then detaches.
    /// </summary>
    private void OnMainWindowChanged(LegendaryTeamWindows window)
    {
        if (window == LegendaryTeamWindows.MainMenu)
        {
            MainMenuController.JoinArenaQueue();
            MainWindowChanged -= OnMainWindowChanged;
        }
    }

    private void Start()
    {
        Log.Write("LegendaryTeam.cs: Start", string.Empty);

        // Audio settings load here rather than in Awake. Each setter fires its event, so listeners
        // that subscribed in their own Awake receive the stored values.
        LoadGeneralSettings();
        // Only subscribes to UserDataReceived on the current mode, which is still the OnlineMode
        // added in Awake.
        LoadUserSettings();

        #region PLATFORM SENSITIVE OPERATIONS

        // Example: a 1920-pixel-wide resolution on a 1080-pixel-high screen gives 1920 / 1080 *
        // 0.4 ≈ 0.711.
        DragFactor = (float)Screen.currentResolution.width / (float)Screen.height * 0.4f;

        #endregion

        PhotonMasterClient.ConnectionFailed += PhotonMasterClientConnectionFailed;
        PhotonMasterClient.ConnectionEstablished += PhotonMasterClientConnectionEstablished;

        //Examples
        AchievementExamples.InitializeAchievements();

        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Cursor.SetCursor(null, new Vector2(0, 0), CursorMode.Auto);
        // The system cursor is hidden and, in Update, NGUI mouse events are turned off every
        // frame, so input comes only through the other event sources.
        Cursor.visible = false;

        CurrentDeviceType = DeviceTypes.Computer;
    }

    private void Update()
    {
        UICamera.eventHandler.useMouse = false;
    }

    private void OnApplicationPause(bool isPaused)
    {
        Log.Write("LegendaryTeam.cs: OnApplicationPause->" + isPaused, string.Empty);

        // Offline changes and account data are flushed when the app is paused, because a paused
        // mobile app may be killed without further callbacks.
        if (isPaused)
        {
            SaveOfflineChanges();
            OfflineSaveOperations();
        }
    }

    private void OnApplicationQuit()
    {
        // Raised before saving so that no new DoAfterFixedUpdate coroutine starts during shutdown.
        _isAppQuiting = true;

        OfflineSaveOperations();
    }

    #endregion

    #region Photon Operations

    public void ConnectToMasterServer()
    {
        var serverAddress = LTUrlAdresses[ClientEnvironmentController.Instance.ClientEnvironment]
            .MasterServer.IPAddress;

        switch (ClientEnvironmentController.Instance.ClientConnectionProtocol)
        {
            case ConnectionProtocol.Udp:
                serverAddress += string.Format(":{0}", LTUrlAdresses[ClientEnvironmentController.Instance.ClientEnvironment].MasterServer.UDPPort);
                break;
            case ConnectionProtocol.Tcp:
                serverAddress += string.Format(":{0}", LTUrlAdresses[ClientEnvironmentController.Instance.ClientEnvironment].MasterServer.TCPPort);
                break;
            case ConnectionProtocol.WebSocket:
            case ConnectionProtocol.WebSocketSecure:
                serverAddress = string.Format("wss://{0}:{1}", serverAddress, LTUrlAdresses[ClientEnvironmentController.Instance.ClientEnvironment].MasterServer.WSSPort);
                break;
        }

        PhotonMasterClient.Instance.ServerAdress = serverAddress;
        PhotonMasterClient.Instance.Connect();
    }

    /// <summary>
    /// Shared failure path for the master connection. After three failed reconnects,
    /// PhotonGameClientConnectionFailed also ends up here.
    /// </summary>
    public void PhotonMasterClientConnectionFailed()
    {
        // Only the first failure in a series shows UI. Later ones return until the latch is reset.
        if (_isConnectionAlreadyFailed) return;

        _isConnectionAlreadyFailed = true;

        Log.Error("Server Connection Failed!", string.Empty);

        // After a successful connection this handler is detached. Coming here through the
        // game-client retry path attaches it again, while a single existing subscription stays
        // single.
        PhotonMasterClient.ConnectionFailed -= PhotonMasterClientConnectionFailed;
        PhotonMasterClient.ConnectionFailed += PhotonMasterClientConnectionFailed;

        // An online battle in progress is paused without the pause screen, so play does not
        // continue while the connection is down.
        if (CurrentWindow == LegendaryTeamWindows.Game && Game is OnlineMode)
        {
            GameController.PauseWithoutScreen();

            if (Game.CurrentBattleMode == BattleModes.Online)
            {
                Game.CurrentBattleState = BattleState.Paused;
            }
        }

        if (TutorialController != null)
        {
            TutorialController.TutorialManager_ConnectionFailed();
        }

        // When the left slide box is open, the windows are closed only after its close animation
        // reports completion.
        if (MainMenuLeftSlideBoxController.IsOpened)
        {
            MainMenu_LeftSlideBoxController.MainMenuLeftSlideClosed += PhotonConnectionFailed_MainMenuLeftSlideClosed;
            MainMenuLeftSlideBoxController.LeftSlideBoxButtonClick();
        }
        else
        {
            PhotonClientDisconnected_CloseAllWindows();
        }
    }

    private void PhotonConnectionFailed_MainMenuLeftSlideClosed()
    {
        MainMenu_LeftSlideBoxController.MainMenuLeftSlideClosed -= PhotonConnectionFailed_MainMenuLeftSlideClosed;
        PhotonClientDisconnected_CloseAllWindows();
    }

    /// <summary>
    /// Closes whatever is open and continues in PhotonClientDisconnected_AllWindowsClosed. Outside
    /// the game all child windows close. In game only an open information screen closes. Otherwise
    /// the next step runs at once.
    /// </summary>
    private void PhotonClientDisconnected_CloseAllWindows()
    {
        WindowController.AllWindowsClosed += PhotonClientDisconnected_AllWindowsClosed;

        if (CurrentWindow != LegendaryTeamWindows.Game)
        {
            WindowController.Instance.CloseAllChildWindows(VisibleResourceBars.None);
        }
        else if (WindowController.Instance.IsWindowOpenedByType(WindowTags.InformationScreen))
        {
            WindowController.Instance.CloseChildWindow(VisibleResourceBars.Automatic,
                PhotonClientDisconnected_AllWindowsClosed);
        }
        else
        {
            PhotonClientDisconnected_AllWindowsClosed();
        }
    }

    /// <summary>
    /// Decides what to show once the windows are closed. A failed attempt to go online returns to
    /// offline mode. Offline mode needs nothing. Online mode shows an error, then a follow-up
    /// window when that screen closes.
    /// </summary>
    private void PhotonClientDisconnected_AllWindowsClosed()
    {
        WindowController.AllWindowsClosed -= PhotonClientDisconnected_AllWindowsClosed;

        if (_isGoingOnlineFromOffline)
        {
            Game.AuthenticationCompleted -= AuthenticationCompleted;
            GoOffline();
        }

        else if (Game is OfflineMode)
        {
        }
        else
        {
            WindowController.Instance.SetVisibleResourceBars(VisibleResourceBars.None);
            WindowController.WindowClosed += PhotonClientDisconnectedInfoScreen_WindowClosed;

            // The generic go-online error is shown unless the failure came from a simultaneous
            // login or an expired or failed authentication; those cases show the server's own
            // error text.
            if (!IsSimultaneousLogin &&
                Game.LatestError != ErrorCode.AuthenticationExpired.ToString() &&
                Game.LatestError != ErrorCode.AuthenticationFailed.ToString())
            {
                InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, Loc.GoOnline_Error, 0, 0, string.Empty, false);
            }
            else
            {
                InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, Game.LatestError);
            }
        }
    }

    /// <summary>
    /// Reacts only to the common information screen closing, then detaches.
    /// </summary>
    private void PhotonClientDisconnectedInfoScreen_WindowClosed(WindowData windowData)
    {
        if (windowData.WindowIdentifier != WindowIdentifiers.InformationScreenCommon)
            return;

        WindowController.WindowClosed -= PhotonClientDisconnectedInfoScreen_WindowClosed;

        // Playing offline is offered only when an offline account is saved, the tutorial has
        // reached its beginning, the step is not WaitingForConnectionAfterSkip, and the error is
        // not an authentication one. Otherwise only Try Again is offered.
        if (PlayerPrefs.HasKey("offlineaccount") && CurrentTutorialStep >= LegendaryLibrary.Models.General.TutorialSteps.BeginningOfTutorial &&
            CurrentTutorialStep != LegendaryLibrary.Models.General.TutorialSteps.WaitingForConnectionAfterSkip &&
             Game.LatestError != ErrorCode.AuthenticationExpired.ToString() &&
                Game.LatestError != ErrorCode.AuthenticationFailed.ToString())
        {
            OnlineOfflineDifferences.OpenGoOfflineWindow(Loc.OnlineOffline_Connection_Problem_, Loc.OnlineOffline_Connection_1);
        }
        else
        {
            Game.AuthenticationCompleted -= AuthenticationCompleted;
            OnlineOfflineDifferences.OpenTryAgainWindow(Loc.OnlineOffline_Connection_Problem_, Loc.OnlineOffline_Connection_2);
        }
    }

    /// <summary>
    /// Called by the Try Again button. The reconnect starts only after the online/offline window
    /// has finished closing.
    /// </summary>
    public void ConnectionFailed_TryAgain()
    {
        WindowController.WindowClosed += OnlineOfflineTryAgain_WindowClosed;
        WindowController.Instance.CloseChildWindow(WindowIdentifiers.OnlineOfflineDiffirences, VisibleResourceBars.Automatic);
    }

    private void OnlineOfflineTryAgain_WindowClosed(WindowData window)
    {
        if (window.WindowIdentifier != WindowIdentifiers.OnlineOfflineDiffirences)
            return;

        WindowController.WindowClosed -= OnlineOfflineTryAgain_WindowClosed;

        // Reset before reconnecting so that a new failure shows its UI again.
        _isConnectionAlreadyFailed = false;

        if (IsSimultaneousLogin == false)
        {
            InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Connecting, string.Empty);
            Game.AuthenticationCompleted += AuthenticationCompleted;
            // AuthenticationCompleted is attached before logging in so the result of this login
            // reaches it. The handler detaches itself.
            Game.LoginUsingAccessToken(LoginId, AccessToken);
        }
        else
        {
            LogOut();
        }
    }

    /// <summary>
    /// First successful master connection. Its handlers are swapped for the lighter secondary one,
    /// the game-client handlers are attached, and startup continues with GameLoaded.
    /// </summary>
    private void PhotonMasterClientConnectionEstablished()
    {
        PhotonMasterClient.ConnectionEstablished -= PhotonMasterClientConnectionEstablished;
        PhotonMasterClient.ConnectionFailed -= PhotonMasterClientConnectionFailed;

        // Later master reconnects only reset the failure latch and logout flag; they do not repeat
        // GameLoaded.
        PhotonMasterClient.ConnectionEstablished += PhotonMasterClientConnectionEstablishedSecondary;
        PhotonGameClient.ConnectionFailed += PhotonGameClientConnectionFailed;
        PhotonGameClient.ConnectionEstablished += PhotonGameClientConnectionEstablished;

        _isConnectionAlreadyFailed = false;
        Logout = false;

        if (InformationScreenController != null)
        {
            InformationScreenController.CloseInformationScreen(true);
        }

        if (GameLoader.Instance != null)
        {
            GameLoader.Instance.ProgressValue += 0.1f;
        }

        GameLoaded();
    }

    private void PhotonMasterClientConnectionEstablishedSecondary()
    {
        _isConnectionAlreadyFailed = false;
        Logout = false;
    }

    /// <summary>
    /// Count of consecutive game-client reconnect attempts. It is reset to 0 when the game client
    /// connects.
    /// </summary>
    private int _gameRetryCount;
    private void PhotonGameClientConnectionFailed()
    {
        if (Logout)
            return;

        // Example: the first three failures each trigger a reconnect, and the fourth falls through
        // to the master failure path with its UI.
        if (_gameRetryCount < 3)
        {
            _gameRetryCount++;
            PhotonGameClient.Instance.Connect();
        }
        else
        {
            PhotonMasterClientConnectionFailed();
        }
    }

    private void PhotonGameClientConnectionEstablished()
    {
        _gameRetryCount = 0;
    }

    #endregion

    /// <summary>
    /// Turns the map-local stage number into a stage ID for the selected difficulty. Returns null
    /// when stages are not loaded or the ID is unknown.
    /// </summary>
    public Stage GetStageByStageId25(int stageId25)
    {
        var stageId = StageTaskController.GetStageId(MapController.SelectedStageDifficulty, stageId25);

        if (Stages == null || !Stages.ContainsKey(stageId))
            return null;

        return Stages[stageId];
    }

    /// <summary>
    /// Both quit-question handlers detach together, so either way of closing the dialog leaves
    /// neither attached.
    /// </summary>
    private void InformationScreenConfirmation_QuitQuestion(bool isAccepted)
    {
        WindowController.WindowClosed -= LTInformationScreen_WindowClosed;
        InformationScreenController.ConfirmationAnswerSelected -= InformationScreenConfirmation_QuitQuestion;

        if (isAccepted)
            Application.Quit();
    }

    private void LTInformationScreen_WindowClosed(WindowData windowData)
    {
        if (windowData.WindowIdentifier != WindowIdentifiers.InformationScreenCommon)
            return;

        WindowController.WindowClosed -= LTInformationScreen_WindowClosed;
        InformationScreenController.ConfirmationAnswerSelected -= InformationScreenConfirmation_QuitQuestion;
    }

    private LegendaryTeamWindows _targetWindow;

    #region Main Game

    /// <summary>
    /// Requests a switch of the main window. The switch completes asynchronously: child windows
    /// close, the screen fades, and MainWindowChanged is raised at the end. Pass forceOpen to
    /// bypass ForcedWindow.
    /// </summary>
    public void OpenWindow(LegendaryTeamWindows window, bool forceOpen = false)
    {
        if (!forceOpen)
        {
            // Example: with ForcedWindow set to Map, a request for Store is ignored and a request
            // for Map proceeds. With Disabled, every non-forced request is ignored.
            if ((ForcedWindow != LegendaryTeamWindows.None && ForcedWindow != window) || ForcedWindow == LegendaryTeamWindows.Disabled)
            {
                return;
            }
        }

        if (MainWindowOpening != null)
        {
            MainWindowOpening(window);
        }

        // The target is read at the fade midpoint, not captured here, so a later call before that
        // point changes which window opens.
        _targetWindow = window;

        #region Close of subwindow

        WindowController.AllWindowsClosed += LegendaryTeam_AllChildWindowsClosedBeforeOpenMainWindow;
        WindowController.Instance.CloseAllChildWindows(VisibleResourceBars.Current);

        #endregion
    }

    /// <summary>
    /// Runs once all child windows are closed. It starts the 0.4-second fade to black and waits for
    /// its midpoint.
    /// </summary>
    private void LegendaryTeam_AllChildWindowsClosedBeforeOpenMainWindow()
    {
        WindowController.AllWindowsClosed -= LegendaryTeam_AllChildWindowsClosedBeforeOpenMainWindow;
        PanAnimation.AnimationAtHalf += ChangeMainWindow_AtHalf;
        StartCoroutine(PanAnimation.Instance.ScreenFadeToBlack(CommonUIController.TransparentBackgroundMenuTransition, 0.4f));
    }

    /// <summary>
    /// Swaps windows while the screen is black. Both the current and the target window must be ones
    /// GetWindowObject maps to an object.
    /// </summary>
    private void ChangeMainWindow_AtHalf()
    {
        PanAnimation.AnimationAtHalf -= ChangeMainWindow_AtHalf;
        PanAnimation.AnimationCompleted += ChangeMainWindow_Completed;

        GetWindowObject(CurrentWindow).SetActive(false);
        // Goes through the CurrentWindow setter, so PreviousWindow is updated and the inventory
        // slots are cleared before the new window activates.
        CurrentWindow = _targetWindow;
        GetWindowObject(CurrentWindow).SetActive(true);
    }

    /// <summary>
    /// One-shot, attached by StartMainMenu. It finishes login setup once the main menu is actually
    /// shown.
    /// </summary>
    private void MainMenuWindowOpenedAfterAuth(LegendaryTeamWindows currWindow)
    {
        if (currWindow != LegendaryTeamWindows.MainMenu)
            return;

        MainWindowChanged -= MainMenuWindowOpenedAfterAuth;

        // An unfinished tutorial restarts in story mode at level 1. A finished one puts the menu
        // into its post-tutorial state and hides the tutorial object.
        if (CurrentTutorialStep != LegendaryLibrary.Models.General.TutorialSteps.Ended)
        {
            SelectedMapMode = MapModes.Story;
            LevelToLoaded = 1;

            InitializeTutorial();
        }
        else
        {
            if (TutorialController != null)
            {
                TutorialController.ArrangeMainMenuEnviorenmentStatus(LegendaryLibrary.Models.General.TutorialSteps.Ended);
                TutorialController.gameObject.SetActive(false);
            }
        }

        AddOrInstantiateAchievementController();

        IsGameAlreadyStarted = true;
        Game.IsRegistration = false;
        InformationScreenController.CloseInformationScreen(true);
        Game.FireStartMainMenuCompleted();

        // Offline copies of the account and heroes are saved two seconds later rather than at
        // once.
        DoAfterGivenTime(2, OfflineSaveOperations);
    }

    /// <summary>
    /// Raised only when the fade has completed, so MainWindowChanged listeners see the new window
    /// fully visible.
    /// </summary>
    private void ChangeMainWindow_Completed(GameObject go, ScreenOperationsAfterAnimate screenOperationsAfterAnimate)
    {
        PanAnimation.AnimationCompleted -= ChangeMainWindow_Completed;
        FireActiveWindowChanged(CurrentWindow);
    }

    /// <summary>
    /// Maps a main window to its controller's object. Values not listed, such as None, return null.
    /// </summary>
    private GameObject GetWindowObject(LegendaryTeamWindows window)
    {
        switch (window)
        {
            case LegendaryTeamWindows.MainMenu:
                return MainMenuController.gameObject;
            case LegendaryTeamWindows.Consul:
                return ConsulController.gameObject;
            case LegendaryTeamWindows.Vault:
                return VaultController.gameObject;
            case LegendaryTeamWindows.Armory:
                return ArmoryController.gameObject;
            case LegendaryTeamWindows.Skills:
                return SkillsController.gameObject;
            case LegendaryTeamWindows.Map:
                return MapController.gameObject;
            case LegendaryTeamWindows.Game:
                return GameController.gameObject;
            case LegendaryTeamWindows.Goals:
                return GoalsController.gameObject;
            case LegendaryTeamWindows.Store:
                return StoreController.gameObject;
        }

        return null;
    }

    #endregion

    #region Operations to read saved data at starting

    /// <summary>
    /// Toggles between On and Off through the property, which updates labels, notifies listeners
    /// and saves. Any other status is left unchanged.
    /// </summary>
    public void ChangeSoundStatus()
    {
        switch (SoundStatus)
        {
            case AudioStatus.On:
                SoundStatus = AudioStatus.Off;
                break;

            case AudioStatus.Off:
                SoundStatus = AudioStatus.On;
                break;
        }
    }

    public void ChangeMusicStatus()
    {
        switch (MusicStatus)
        {
            case AudioStatus.On:
                MusicStatus = AudioStatus.Off;
                break;

            case AudioStatus.Off:
                MusicStatus = AudioStatus.On;
                break;
        }
    }

    #endregion

    /// <summary>
    /// Chooses the startup path after the master connection: resume a saved login, ask a returning
    /// guest to log in, or set up a fresh player from the bundled hero data.
    /// </summary>
    private void GameLoaded()
    {
        // While going online from offline, GoOnline has already started the login, so nothing is
        // repeated here.
        if (_isGoingOnlineFromOffline)
        {
            return;
        }

        if (InformationScreenController != null)
        {
            InformationScreenController.CloseInformationScreen(true);
        }

        // The saved token holds the login ID, access token, platform and platform user ID written
        // by SaveOfflineAccountData.
        if (PlayerPrefs.HasKey("accesstoken.json"))
        {
            var accessToken = JSONObject.Parse(PlayerPrefs.GetString("accesstoken.json"));
            AccessToken = accessToken.GetString("AccessToken");
            LoginId = Convert.ToString(accessToken.GetString("LoginId"));
            PlatformType = (PlatformTypes)(byte)accessToken.GetNumber("PlatformType");
            PreviousPlatformUserID = Convert.ToString(accessToken.GetString("PlatformUserID"));

            // A StandAlone account is first converted to a guest on the server. Authentication
            // then continues from Game_ConvertedToGuest.
            if (PlatformType == PlatformTypes.StandAlone)
            {
                Game.ConvertedToGuest += Game_ConvertedToGuest;
                Game.ConvertStandAloneToGuest(LoginId);
                return;
            }

            AuthenticateWithAccessToken();
        }

        else if (PlayerPrefs.HasKey("tutorial.json"))
        {
            // A tutorial record without a token means the player logged out, so the guest warning
            // window opens instead of a new tutorial.
            WindowController.Instance.OpenChildWindow(WindowIdentifiers.AuthorizationMenuGuestWarning);
        }
        else
        {
            CurrentTutorialStep = LegendaryLibrary.Models.General.TutorialSteps.Unknown;
            PreregistrationUserName = string.Empty;

            // Fresh install path: the Heroes resource is deserialized and every hero is linked to
            // its preloaded character with level-1 stats. Characters must already be filled by
            // InstantiateCharacters.
            var heroesAsset = (TextAsset)Resources.Load("Heroes");
            var bsHeroes = new ByteStream(heroesAsset.bytes, true);

            //OFFLINE
            if (Heroes == null)
            {
                Heroes = Hero.DeserializeDictionary(bsHeroes);

                foreach (var v in Heroes)
                {
                    v.Value.Character = Characters[v.Value.CharacterId].Character;
                    v.Value.CharacterStats = LegendaryTeamUtils.CalculateLevelStats(v.Value.Character.CharacterType, 1);
                }
            }

            // Together with the increment after the branches, this path advances the loader by 0.2
            // in total.
            if (GameLoader.Instance != null)
            {
                GameLoader.Instance.ProgressValue += 0.1f;
            }
        }

        if (GameLoader.Instance != null)
        {
            GameLoader.Instance.ProgressValue += 0.1f;
        }
    }

    /// <summary>
    /// Authentication continues whether or not the conversion succeeded.
    /// </summary>
    private void Game_ConvertedToGuest(bool isSuccessful)
    {
        Game.ConvertedToGuest -= Game_ConvertedToGuest;

        AuthenticateWithAccessToken();
    }

    /// <summary>
    /// Attaches AuthenticationCompleted, then logs in through Facebook or with the stored access
    /// token depending on the platform.
    /// </summary>
    private void AuthenticateWithAccessToken()
    {
        Log.Warning("User id --> " + LoginId + "Facebook Conncet --> " + PlatformType, string.Empty);

        Game.AuthenticationCompleted += AuthenticationCompleted;

        if (PlatformType == PlatformTypes.Facebook)
        {
            FacebookLoginOperations();
        }
        else
        {
            Game.LoginUsingAccessToken(LoginId, AccessToken);
        }
    }

    public void FacebookLoginOperations()
    {
        // The current Facebook session is reused only when it is logged in and its user ID matches
        // the one saved with the token. Otherwise a fresh Facebook login runs first.
        if (!SocialControl.IsLoggedIn || SocialControl.AccessToken == null || SocialControl.AccessToken.UserId != PreviousPlatformUserID)
        {
            SocialControl.PanFB.LoggedInCompleted += FBLoginOperationsLoggedInCompleted;
            SocialControl.PanFB.LogIn();
        }
        else
        {
            Game.LoginUsingFacebook(SocialControl.AccessToken.TokenString);
        }
    }

    /// <summary>
    /// A failed Facebook login re-attaches this handler and starts another login attempt. A
    /// successful one passes the new token to the game server.
    /// </summary>
    private void FBLoginOperationsLoggedInCompleted(bool isSuccessfull)
    {
        SocialControl.PanFB.LoggedInCompleted -= FBLoginOperationsLoggedInCompleted;

        if (isSuccessfull == false)
        {
            //Warning
            SocialControl.PanFB.LoggedInCompleted += FBLoginOperationsLoggedInCompleted;
            SocialControl.PanFB.LogIn();
            return;
        }
        else
        {
            Game.LoginUsingFacebook(SocialControl.AccessToken.TokenString);
        }
    }

    /// <summary>
    /// Handles a Facebook authentication result. Success continues as a normal login.
    /// AuthenticationFailed falls back to the bundled heroes. Terms and Graph API errors open their
    /// windows. Any other error retries the Facebook login.
    /// </summary>
    private void GameOnAuthenticationCompleted(bool isSuccessful, string userId)
    {
        Game.AuthenticationCompleted -= GameOnAuthenticationCompleted;

        if (isSuccessful)
        {
            AuthenticationCompleted(true, userId);
        }
        else if (Game.LatestError.Equals("AuthenticationFailed"))
        {
            CurrentTutorialStep = LegendaryLibrary.Models.General.TutorialSteps.Unknown;
            PreregistrationUserName = string.Empty;

            var heroesAsset = (TextAsset)Resources.Load("Heroes");
            var bsHeroes = new ByteStream(heroesAsset.bytes, true);

            //OFFLINE
            if (Heroes == null)
            {
                Heroes = Hero.DeserializeDictionary(bsHeroes);

                foreach (var v in Heroes)
                {
                    v.Value.Character = Characters[v.Value.CharacterId].Character;
                    v.Value.CharacterStats = LegendaryTeamUtils.CalculateLevelStats(v.Value.Character.CharacterType, 1);
                }
            }
        }
        else if (Game.LatestError == ErrorCode.TermsAndConditionsAlert.ToString())
        {
            WindowController.Instance.OpenChildWindow(WindowIdentifiers.TermsAndConditions, false, true, VisibleResourceBars.Current);
            return;
        }
        else if (Game.LatestError == ErrorCode.InvalidGraphAPI.ToString())
        {
            WindowController.WindowClosed += InvalidGraphAPI_WindowClosed;
            InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, Game.LatestError);
            return;
        }
        else
        {
            Game.AuthenticationCompleted += GameOnAuthenticationCompleted;
            Game.LoginUsingFacebook(SocialControl.AccessToken.TokenString);
        }

        if (GameLoader.Instance != null)
        {
            GameLoader.Instance.ProgressValue += 0.1f;
        }
    }

    /// <summary>
    /// After the Graph API error screen closes, the guest warning opens after 0.2 seconds, unless
    /// the registration menu is already open.
    /// </summary>
    private void InvalidGraphAPI_WindowClosed(WindowData windowData)
    {
        if (windowData.WindowIdentifier != WindowIdentifiers.InformationScreenCommon)
            return;

        WindowController.WindowClosed -= InvalidGraphAPI_WindowClosed;

        if (WindowController.Instance.IsWindowOpened(WindowIdentifiers.AuthorizationMenuRegisterationMenu))
            return;

        DoAfterGivenTime(0.2f, () =>
            {
                WindowController.Instance.OpenChildWindow(WindowIdentifiers.AuthorizationMenuGuestWarning);

            });
    }

    /// <summary>
    /// After a login error screen closes, the guest warning opens again, except during
    /// registration.
    /// </summary>
    private void LTLoginFailed_WindowClosed(WindowData windowData)
    {

        if (windowData.WindowIdentifier != WindowIdentifiers.InformationScreenCommon)
            return;

        WindowController.WindowClosed -= LTLoginFailed_WindowClosed;

        if (!Game.IsRegistration)
        {
            WindowController.Instance.OpenChildWindow(WindowIdentifiers.AuthorizationMenuGuestWarning);
        }
    }

    /// <summary>
    /// Central handler for login results. A success defers the rest of setup until asset bundles
    /// are loaded. A failure picks a recovery window based on platform, error code, tutorial state
    /// and whether the game was already running.
    /// </summary>
    public void AuthenticationCompleted(bool isSuccessfull, string userId)
    {
        Game.AuthenticationCompleted -= AuthenticationCompleted;

        if (_isGoingOnlineFromOffline)
            _isGoingOnlineFromOffline = false;

        // When returning to the map, the energy panel is shown again.
        if (CurrentWindow == LegendaryTeamWindows.Map)
        {
            CommonUIController.EnergyPanelController.gameObject.SetActive(true);
        }

        if (isSuccessfull)
        {
            if (GameLoader.Instance != null)
            {
                GameLoader.Instance.ProgressValue = 1;
            }

            #region Download Asset Bundles / ABs

            // The rest of the work waits for AssetBundlesLoaded. CompleteUserDataOperations
            // detaches itself when it runs.
            AssetBundlesLoaded += CompleteUserDataOperations;
            IsUserDataEventListenedSuccessfully = true;

            #endregion
        }
        else
        {
            Log.Error("LT.cs > Authentication NOT Successful!", string.Empty);

            IsUserDataEventListenedSuccessfully = false;

            // A Facebook failure before the game has started either reports the Graph API error or
            // opens the registration menu for the missing account details.
            if (PlatformType == PlatformTypes.Facebook && !IsGameAlreadyStarted)
            {
                if (Game.LatestError == ErrorCode.InvalidGraphAPI.ToString())
                {
                    WindowController.WindowClosed += InvalidGraphAPI_WindowClosed;
                    InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, Game.LatestError);
                }
                else
                {
                    Log.Write("LT.cs > Check for OpenFacebookRequiredInformationsWindow", string.Empty);
                    OpenFacebookRequiredInformationsWindow(CheckFacebookEmail());
                }

                return;
            }
                
            // Bans and blocked policy versions on other platforms go straight back to the guest
            // warning.
            if (PlatformType != PlatformTypes.Facebook && (Game.LatestError == ErrorCode.UserBannedTemporarily.ToString() || Game.LatestError == ErrorCode.UserIsPermanentlyBanned.ToString() || Game.LatestError == ErrorCode.BlockedPolicyVersion.ToString()))
            {
                WindowController.Instance.OpenChildWindow(WindowIdentifiers.AuthorizationMenuGuestWarning);
                return;
            }

            // A failure before any tutorial step is known just closes the authorization window,
            // with no message; a saved log-in refused at the start (no window yet) opens the log-in window.
            if (CurrentTutorialStep == LegendaryLibrary.Models.General.TutorialSteps.Unknown)
            {
                if (WindowController.Instance.IsWindowOpenedByType(WindowTags.Authorization))
                    WindowController.Instance.CloseChildWindow(VisibleResourceBars.Automatic);
                else if (WindowController.Instance.CurrentWindowIdentifier == WindowIdentifiers.None)
                    WindowController.Instance.OpenChildWindow(WindowIdentifiers.AuthorizationMenuGuestWarning);

                return;
            }
            // When the game was already running, the player returns to the main menu with the
            // login window and the hero slots cleared, so a different user can log in.
            if (IsGameAlreadyStarted)
            {
                if (CurrentWindow != LegendaryTeamWindows.MainMenu)
                {
                    OpenWindow(LegendaryTeamWindows.MainMenu, true);

                    if (!WindowController.Instance.IsWindowOpenedByType(WindowTags.Authorization))
                        WindowController.Instance.OpenChildWindow(WindowIdentifiers.AuthorizationMenuGuestWarning);
                }

                //Reset Heroes Slots
                ResetHeroes();
                Heroes = null;
            }

            // The access token is cleared because the server rejected it. GoOnline checks only for
            // null, not for an empty string.
            AccessToken = string.Empty;
            InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, Game.LatestError);

            if (CurrentWindow == LegendaryTeamWindows.MainMenu || CurrentTutorialStep == LegendaryLibrary.Models.General.TutorialSteps.StepAuthorizationMenu)
            {
                WindowController.WindowClosed += LTLoginFailed_WindowClosed;

            }
        }
    }

    /// <summary>
    /// Mirrors AuthenticationCompleted for new accounts. A success waits for asset bundles the same
    /// way. A Facebook failure reopens the registration menu, which is told to require an email
    /// when the server reported a policy error.
    /// </summary>
    public void RegistrationCompleted(bool isSuccessfull, string userId)
    {
        Log.Warning("Register Success > IsSuccess > " + isSuccessfull + " > UserID > " + userId + " > PlatformType > " + PlatformType + " > IsGameAlready > " + IsGameAlreadyStarted, string.Empty);

        Game.RegistrationCompleted -= RegistrationCompleted;

        if (isSuccessfull)
        {
            if (GameLoader.Instance != null)
            {
                GameLoader.Instance.ProgressValue += 0.1f;
            }
            //STEP 1 : CHECK FOR UPDATE OF AB
            AssetBundlesLoaded += CompleteUserDataOperations;
            IsUserDataEventListenedSuccessfully = true;
        }
        else
        {
            if (PlatformType == PlatformTypes.Facebook && !IsGameAlreadyStarted && Game.LatestError != ErrorCode.PolicyError.ToString())
            {
                OpenFacebookRequiredInformationsWindow(CheckFacebookEmail());
                return;
            }
            if (PlatformType == PlatformTypes.Facebook && Game.LatestError == ErrorCode.PolicyError.ToString())
            {
                OpenFacebookRequiredInformationsWindow(CheckFacebookEmail(true));
                return;
            }
            AccessToken = string.Empty;
            InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, Game.LatestError);

            if (CurrentWindow == LegendaryTeamWindows.MainMenu || CurrentTutorialStep == LegendaryLibrary.Models.General.TutorialSteps.StepAuthorizationMenu)
            {
                WindowController.WindowClosed += LTLoginFailed_WindowClosed;
            }
        }
    }

    /// <summary>
    /// Runs after asset bundles load. On a first start it waits for user data if needed, then
    /// builds the start menu. On a restart it also resets state when the login ID belongs to a
    /// different user.
    /// </summary>
    public void CompleteUserDataOperations()
    {
        AssetBundlesLoaded -= CompleteUserDataOperations;

        if (IsGameAlreadyStarted == false)
        {
            if (UserData == null)
            {
                Game.UserDataReceived += GameUserDataReceived;
            }
            else
            {
                GameStartMenuOperations();
            }
        }
        else
        {
            InformationScreenController.CloseInformationScreen(true);

            // Example: a token for user B while the loaded data belongs to user A clears UserData,
            // so the branch below waits for B's data.
            if (UserData != null && !string.IsNullOrEmpty(LoginId) && LoginId != UserData.UserId)
            {
                //DIFFERENT USER ID
                UserDataChangedOperations();
            }

            if (UserData == null)
            {
                Game.UserDataReceived += GameUserDataReceivedSecondary;
            }
            else
            {
                GameStartMenuOperations();
            }
        }
    }

    /// <summary>
    /// Returns true when the registration menu must ask for an email: the Facebook email is empty,
    /// or isEmailNull forces it.
    /// </summary>
    public bool CheckFacebookEmail(bool isEmailNull = false)
    {
        return FbEmailCheck(isEmailNull);
    }

    #region Facebook Events

    public void OpenFacebookRequiredInformationsWindow(bool isEmail)
    {
        // Pre-fills the account-conversion form with the Facebook email when user data exists. The
        // menu opens 0.1 seconds later.
        if (UserData != null)
            CommonUIController.ConvertAccountAndShowBannersController.GuestEmail = FacebookEmail;

        DoAfterGivenTime(0.1f, () =>
        {
            WindowController.Instance.OpenChildWindow(WindowIdentifiers.AuthorizationMenuRegisterationMenu, false, true);
        });
    }

    /// <summary>
    /// Refreshes FacebookEmail from the social controller as a side effect. Example: "a@b" with
    /// isEmailNull false returns false. An empty email, or isEmailNull true, returns true.
    /// </summary>
    private bool FbEmailCheck(bool isEmailNull = false)
    {
        FacebookEmail = SocialControl.FacebookUserEmail;

        if (!string.IsNullOrEmpty(FacebookEmail) && !isEmailNull)
        {
            Log.Warning("Facebook Email >" + FacebookEmail, string.Empty);
            return false;
        }

        return true;
    }

    #endregion

    /// <summary>
    /// Drops the previous user's heroes and data and shows the login window.
    /// </summary>
    private void UserDataChangedOperations()
    {
        WindowController.Instance.OpenChildWindow(WindowIdentifiers.AuthorizationMenuGuestWarning);
        ResetHeroes();
        Heroes = null;
        UserData = null;
    }

    private void GameUserDataReceivedSecondary(bool arg1, string arg2)
    {
        Game.UserDataReceived -= GameUserDataReceivedSecondary;
        GameStartMenuOperations();
    }

    private void GameUserDataReceived(bool isSuccessfull, string userId)
    {
        Game.UserDataReceived -= GameUserDataReceived;
        GameStartMenuOperations();
    }

    /// <summary>
    /// Builds the session once user data has arrived: loads pending offline changes, links heroes
    /// to characters and the party, settles the tutorial step, and then opens or resumes the right
    /// window.
    /// </summary>
    private void GameStartMenuOperations()
    {
        // Needs UserData to be loaded, because the offline changes are stored under its user ID.
        ReadOfflineChanges();

        if (WindowController.Instance.IsWindowOpenedByType(WindowTags.Authorization))
            WindowController.Instance.CloseChildWindow(VisibleResourceBars.Automatic);

        if (Game is OnlineMode)
        {
            IsSimultaneousLogin = false;
            SocialControl.PanFB.GetAppUrl(SocialControl.HandleUrl);
        }

        // The party list is rebuilt from the heroes' IsOnParty flags. Heroes must be non-null and
        // Characters must contain every hero's CharacterId.
        HeroesOnParty.Clear();

        //OFFLINE
        foreach (var v in Heroes.Values)
        {
            Characters[v.CharacterId].HeroInfos = v;
            v.Character = Characters[v.CharacterId].Character;
            LegendaryTeamUtils.CalculateFinalStats(v, false, null);
            LegendaryTeamUtils.GearCharacter(Instance.Characters[v.CharacterId]);

            if (v.IsOnParty)
            {
                HeroesOnParty.Add(v);
            }
        }

        // A registration with the tutorial skipped jumps to SkipCombatOfTutorial and tells the
        // server. On a first start the server's step is used, unless the
        // EditorStartFromTutorialStep PlayerPref overrides it.
        if (Game.IsRegistration && IsTutorialSkipped)
        {
            CurrentTutorialStep = LegendaryLibrary.Models.General.TutorialSteps.SkipCombatOfTutorial;

            if (PhotonGameClient.Instance != null)
            {
                PhotonGameClient.Instance.PostSyncTutorialProgressRequest(CurrentTutorialStep);
            }
        }
        else if (!IsGameAlreadyStarted)
        {
            CurrentTutorialStep = (LegendaryLibrary.Models.General.TutorialSteps)PlayerPrefs.GetInt("EditorStartFromTutorialStep", (int)UserData.CurrentTutorialStep);
        }

        // Download Asset Bundles If Needed.

        if (!IsGameAlreadyStarted)
        {
            if (GameLoader.Instance == null)
            {
                CheckABsToOpenMainMenu();
            }
            else
            {
                GameLoader.Instance.ProgressValue += 0.1f;
            }

            StartCoroutine(WaitAndAskForNotification(5.0f));
            return;
        }

        // On a reconnect the tutorial resumes unless it has ended, the player is on the main menu,
        // or an offline game is on screen.
        if ((CurrentTutorialStep != LegendaryLibrary.Models.General.TutorialSteps.Ended && CurrentWindow != LegendaryTeamWindows.MainMenu) 
            && !(CurrentWindow == LegendaryTeamWindows.Game && Game is OfflineMode))
        {
            InitializeTutorial();
        }

        if (CurrentTutorialStep == LegendaryLibrary.Models.General.TutorialSteps.DailyRewardStep && TutorialController != null)
        {
            // At the daily-reward step, tutorial points 3 and 4 stop here so the tutorial keeps
            // control. Point 3 also starts the avatar panel instructions.
            if (TutorialController.CurrentTutorialStepPoint == 4 || TutorialController.CurrentTutorialStepPoint == 3)
            {
                if (TutorialController.CurrentTutorialStepPoint == 3)
                {
                    TutorialController.InitializeTeachAvatarPanelInstructions();
                }
                return;
            }
        }

        // Restores the window that was open when the connection dropped: an online game resumes,
        // an offline game or the main menu reopens the menu, and the map and consul disable their
        // button transactions.
        switch (CurrentWindow)
        {
            case LegendaryTeamWindows.MainMenu:

                CheckABsToOpenMainMenu();

                if (!CommonUIController.ButtonGoOnline.activeInHierarchy)
                    WindowController.Instance.SetVisibleResourceBars(VisibleResourceBars.CurrencyEnergy);

                break;

            case LegendaryTeamWindows.Game:

                if (Game is OfflineMode)
                {
                    CheckABsToOpenMainMenu();
                }
                else
                {
                    GameController.ResumeGame(GameController.CurrentGameMode == GameModes.GameCycle || GameController.CurrentGameMode == GameModes.BeforeGame, true);
                }

                break;

            case LegendaryTeamWindows.Map:
                MapController.DisableButtonTransaction();
                WindowController.Instance.SetVisibleResourceBars(VisibleResourceBars.OnlyEnergy);
                break;
            case LegendaryTeamWindows.Consul:
                ConsulController.DisableButtonTransaction();
                break;
        }
    }

    #region Notification Related Methods

    /// <summary>
    /// Sets the notification server and applies the user's notification setting at once, then waits
    /// before requesting a device token.
    /// </summary>
    private IEnumerator WaitAndAskForNotification(float time)
    {
        DranolioNotification.NotificationServerURL =
            LTUrlAdresses[ClientEnvironmentController.Instance.ClientEnvironment].NotificationServerUrl;

        MainMenuController.SettingsWindow.NotificationsOperations(UserData.NotificationsEnabled);

        yield return new WaitForSeconds(time);

        // A logout during the wait leaves UserData null, and the request is skipped.
        if (UserData == null)
            yield break;

        DranolioNotification.NotificationOperationsCompleted += DranolioNotification_NotificationOperationsCompleted;
        DranolioNotification.RequestDeviceToken(UserData.UserId);
    }

    /// <summary>
    /// One-shot. It sends the device registration ID and the current notification preference to the
    /// server.
    /// </summary>
    private void DranolioNotification_NotificationOperationsCompleted(bool isSuccessful, string rID)
    {
        DranolioNotification.NotificationOperationsCompleted -= DranolioNotification_NotificationOperationsCompleted;
        MainMenuController.SettingsWindow.NotificationPhotonEvent(IsNotificationsEnable, rID);
    }

    #endregion

    #region Asset Bundles Related Methods

    /// <summary>
    /// The first call downloads the asset packages needed to play and opens the main menu when they
    /// are loaded. The flag is set before the download, so later calls open the menu directly.
    /// </summary>
    public void CheckABsToOpenMainMenu()
    {
        if (IsInitialAssetsAlreadyDownloaded == false)
        {
            IsInitialAssetsAlreadyDownloaded = true;

            AssetBundlesLoaded += StartMainMenuFirstTime;
            AssetBundleController.DownloadMakeGamePlayableABPackages();
        }
        else
        {
            StartMainMenu();
        }
    }

    private void StartMainMenuFirstTime()
    {
        AssetBundlesLoaded -= StartMainMenuFirstTime;

        StartMainMenu();
    }
    #endregion

    /// <summary>
    /// Opens the main menu. Without user data it sets up an offline story start with the tutorial.
    /// With user data it starts online background requests and opens the menu, with
    /// MainMenuWindowOpenedAfterAuth finishing setup.
    /// </summary>
    private void StartMainMenu()
    {
        if (UserData == null)
        {
            //OFFLINE
            #region OFFLINE INITIAL
            foreach (var v in Heroes.Values)
            {
                Characters[v.CharacterId].HeroInfos = v;
                LegendaryTeamUtils.GearCharacter(Instance.Characters[v.CharacterId]);
                v.Character = Characters[v.CharacterId].Character;
                LegendaryTeamUtils.CalculateFinalStats(v, false, null);

                // In this offline start only the Gladiator is added to the party, even when other
                // heroes are flagged as on the party.
                if (v.IsOnParty && v.Character.CharacterType == CharacterTypes.Gladiator)
                {
                    HeroesOnParty.Add(v);
                }
            }
            #endregion
            SelectedMapMode = MapModes.Story;
            LevelToLoaded = 1;

            // This open is not forced, so a ForcedWindow other than MainMenu blocks it.
            OpenWindow(LegendaryTeamWindows.MainMenu);

            InitializeTutorial();
            //FOR OFFLINE MODE
        }
        else
        {
            //ONLINE
            if (!(Game is OfflineMode))
            {
                if (PhotonGameClient.Instance != null)
                {
                    if (PlatformType == PlatformTypes.Facebook && !SocialControl.IsLoggedIn)
                    {
                        SocialControl.PanFB.LogIn();
                    }

                    // Guild profile loading comes first. Its completion handler triggers the
                    // remaining social and store fetches.
                    GuildController.GetUserGuildProfileCompleted += LT_GetUserGuildProfileForTheFirstTimeCompleted;
                    GuildController.GuildMainWindowController.GuildProfileWindow.GetGuildProfileForTheFirstTime();

                    StageTaskController.GetMapRewardsRequest();
                }
            }

            MainWindowChanged += MainMenuWindowOpenedAfterAuth;
            // Forced, so a ForcedWindow set by the tutorial cannot block the post-login menu.
            OpenWindow(LegendaryTeamWindows.MainMenu, true);
        }
    }

    /// <summary>
    /// One-shot. Once the guild profile is known, it fetches gifts, the pending guild requests,
    /// activities, mail, rankings and store data.
    /// </summary>
    private void LT_GetUserGuildProfileForTheFirstTimeCompleted(bool isSuccessful, LegendaryLibrary.Models.Documents.Guild.GuildProfile guildProfile)
    {
        GuildController.GetUserGuildProfileCompleted -= LT_GetUserGuildProfileForTheFirstTimeCompleted;

        GuildController.GetGuildGiftsList();
        CommonUIController.GiftController.GetFacebookGifts();
        GuildController.WaitingForApprovalListListWindow.UpdateWaitingUsersList(GuildController.WaitingForApprovalListListWindow.FindAllRequestInvitationInGuildActivities());
        CommonUIController.PlayerController.GetActivities();
        CommonUIController.InboxController.GetMailBoxFromServer();
        RankingController.GetTopPlayers();
        StoreController.GetDataFromStore(true);
    }

    #region Achievements

    /// <summary>
    /// Achievements start only after the tutorial has reached at least SkipCombatOfTutorial, which
    /// relies on the enum's order, and only when a user is loaded. The component is added once and
    /// re-instantiated on later calls.
    /// </summary>
    public void AddOrInstantiateAchievementController()
    {
        if (CurrentTutorialStep >= LegendaryLibrary.Models.General.TutorialSteps.SkipCombatOfTutorial && UserData != null)
        {
            //Achievement Controller is not already instaintiated
            if (GetComponent<AchievementController>() == null)
            {
                this.gameObject.AddComponent<AchievementController>();
            }
            else
            {
                AchievementController.Current.InstantiateAchievements();
            }

            MainMenuController.ReloadUnclaimedAchievementCount();
        }
    }

    #endregion

    /// <summary>
    /// Hides the four main-menu character places and returns every hero's character to setup pose,
    /// inactive, under this object's parent. MainMenuController.CharacterPlaces must have at least
    /// four entries.
    /// </summary>
    public void ResetHeroes()
    {
        //Reset Heroes Slots
        for (int i = 0; i < 4; i++)
        {
            MainMenuController.CharacterPlaces[i].gameObject.SetActive(false);
        }

        if (Heroes == null)
            return;

        foreach (var character in Heroes)
        {
            Characters[character.Key].SpineAnimation.skeleton.SetSlotsToSetupPose();
            Characters[character.Key].SpineAnimation.skeleton.SetToSetupPose();
            CharacterTransforms[character.Key].gameObject.SetActive(false);
            Characters[character.Key].transform.parent = transform.parent;
        }
    }

    /// <summary>
    /// Applies only in online mode with a game client: saves the offline account and heroes,
    /// recalculates energy, and pushes pending offline changes.
    /// </summary>
    private void OfflineSaveOperations()
    {
        if (!(Game is OfflineMode) && PhotonGameClient.Instance != null)
        {
            SaveOfflineAccountData();
            SaveOfflineHeroData();

            if (UserData == null)
                return;

            UserData.Energy = LegendaryTeamUtils.RecalculateEnergy();

            CheckAndSyncOfflineChanges();
        }
    }

    /// <summary>
    /// Returns true when a sync was started. An empty list or offline mode returns false without
    /// contacting the server.
    /// </summary>
    public bool CheckAndSyncOfflineChanges()
    {
        if (OfflineChanges.Count == 0 || Game is OfflineMode)
            return false;

        ((OnlineMode)Game).SyncOfflineChanges();

        return true;
    }

    /// <summary>
    /// Replaces both character dictionaries. Each character is loaded from Resources/Characters by
    /// its type name, put on the MyTeam layer, kept across scene loads and left inactive, keyed by
    /// character ID.
    /// </summary>
    public void InstantiateCharacters(Dictionary<int, LegendaryLibrary.Models.General.CharacterData.Character> characters)
    {
        CharacterTransforms = new Dictionary<int, Transform>();
        Characters = new Dictionary<int, CharacterBehaviour>();

        foreach (var characterId in characters.Keys)
        {
            var character = (GameObject)Instantiate(Resources.Load("Characters/" + characters[characterId].CharacterType.ToString()));
            character.name = characters[characterId].CharacterType.ToString();
            character.layer = LayerMask.NameToLayer("MyTeam");

            var characterBehaviour = character.GetComponentInChildren<CharacterBehaviour>();
            characterBehaviour.Character = characters[characterId];
            characterBehaviour.SpineAnimation.skeleton.SetSlotsToSetupPose();

            Characters.Add(characterId, characterBehaviour);
            CharacterTransforms.Add(characterId, character.transform);
            DontDestroyOnLoad(character);

            character.SetActive(false);
        }
    }

    /// <summary>
    /// Defers tutorial setup until an open loading panel reports completion.
    /// </summary>
    public void InitializeTutorial()
    {
        if (LoadingController.IsLoadingPanelOpened)
        {
            LoadingController.LoadingCompleted += InitializeTutorial_LoadingCompleted;
        }
        else
        {
            InitializeTutorial_LoadingCompleted();
        }
    }
    
    private void InitializeTutorial_LoadingCompleted()
    {
        // Detaching is harmless when the method was called directly and the handler was never
        // attached.
        LoadingController.LoadingCompleted -= InitializeTutorial_LoadingCompleted;
        
        // With no tutorial manager yet, its prefab is created under the main camera at unit scale.
        // Otherwise the existing one restarts.
        if (TutorialController == null)
        {
            var tutorialManagerPrefab = (GameObject)Instantiate(Resources.Load("GUI/TutorialManager"));
            tutorialManagerPrefab.transform.parent = Camera.main.transform;
            tutorialManagerPrefab.transform.localScale = Vector3.one;
            tutorialManagerPrefab.transform.localPosition = Vector3.zero;
        }
        else
        {
            TutorialController.Start();
        }
    }

    /// <summary>
    /// Marks the skip, lifts any forced window, saves SkipCombatOfTutorial and resets the step
    /// point. TutorialController must exist.
    /// </summary>
    public void SkipTutorial()
    {
        IsTutorialSkipped = true;
        ForcedWindow = LegendaryTeamWindows.None;
        PreregistrationUserName = string.Empty;

        TutorialController.TutorialInstructions.gameObject.SetActive(false);
        TutorialController.CurrentTutorialStep = LegendaryLibrary.Models.General.TutorialSteps.SkipCombatOfTutorial;
        TutorialController.SaveTutorialData(false);
        TutorialController.CurrentTutorialStepPoint = 0;
    }

    public void ShowErrorScreen()
    {
        InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, Game.LatestError);
    }



    /// <summary>
    /// Starts the move back online. The login result arrives in AuthenticationCompleted, and a
    /// failure goes back offline through the disconnect path.
    /// </summary>
    public void GoOnline()
    {
        _isGoingOnlineFromOffline = true;

        if (AccessToken != null)
        {
            if (IsSimultaneousLogin)
            {
                StartLogOutOperations();
            }
            else
            {
                Game.LoginUsingAccessToken(LoginId, AccessToken);
            }
        }
        else
        {
            InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, "UserDataEmpty");
        }
    }

    /// <summary>
    /// Switches to OfflineMode, reusing an existing component. Offline play then needs saved
    /// account data and complete map asset bundles up to the furthest map reached. Otherwise Try
    /// Again is offered.
    /// </summary>
    public void GoOffline()
    {
        Log.Write("LT.cs > Go Offline", string.Empty);

        Game = gameObject.GetComponent<OfflineMode>() ?? gameObject.AddComponent<OfflineMode>();
        WindowController.Instance.SetVisibleResourceBars(VisibleResourceBars.None);
        _isConnectionAlreadyFailed = false;

        if (UserData == null)
        {
            if (ReadOfflineAccountData())
            {
                ReadOfflineHeroData();
            }
            else
            {
                OnlineOfflineDifferences.OpenTryAgainWindow(Loc.OnlineOffline_Connection_Problem_, Loc.OnlineOffline_Connection_2);
                return;
            }
        }

        // Offline play cannot download, so any incomplete bundle for the reached maps blocks it.
        if (GetOfflineModeUncompleteABsCount(UserData.MaxAchievedMapId) > 0)
        {
            OnlineOfflineDifferences.OpenTryAgainWindow(Loc.OnlineOffline_Connection_Problem_, Loc.OnlineOffline_Connection_2);
            return;
        }


        if (GameLoader.Instance != null)
        {
            GameLoader.Instance.LoadingController_LoadingCompleted();
        }

        LoadingController.HideLoadingPanel();
        CurrentTutorialStep = (LegendaryLibrary.Models.General.TutorialSteps)UserData.CurrentTutorialStep;

        // Login completion is simulated so that the same AuthenticationCompleted path runs as
        // online.
        Game.AuthenticationCompleted += AuthenticationCompleted;
        Game.FireAuthenticationCompleted(true, UserData.UserId);

        // UserDataReceived is raised on the OnlineMode component, the one whose listeners, such as
        // the settings hook from Start, were attached.
        gameObject.GetComponent<OnlineMode>().FireUserDataReceived(true, UserData.UserId);
    }

    #region Offline Operations

    /// <summary>
    /// Creates the list on first use. With flush true the list is written to PlayerPrefs right
    /// away.
    /// </summary>
    public void AddOfflineChange(OfflineChange change, bool flush = false)
    {
        if (OfflineChanges == null)
            OfflineChanges = new List<OfflineChange>();

        OfflineChanges.Add(change);

        if (flush)
            SaveOfflineChanges();
    }

    /// <summary>
    /// Loads the current user's saved offline changes, replacing the list, or leaves it empty when
    /// nothing is stored.
    /// </summary>
    private void ReadOfflineChanges()
    {
        OfflineChanges.Clear();

        if (!PlayerPrefs.HasKey(string.Format("offlinechanges_{0}", UserData.UserId)))
            return;

        var serialized = PlayerPrefs.GetString(string.Format("offlinechanges_{0}", UserData.UserId));
        var bsOfflineChanges = new ByteStream(Convert.FromBase64String(serialized), false);
        OfflineChanges = OfflineChange.DeserializeList(bsOfflineChanges);
    }

    /// <summary>
    /// Stores the list under a key made from the user ID. An empty list is not written, so a
    /// previously stored value stays.
    /// </summary>
    public void SaveOfflineChanges()
    {
        if (OfflineChanges == null || OfflineChanges.Count == 0 || UserData == null)
            return;

        var serialized = OfflineChange.SerializeList(OfflineChanges);
        var base64String = Convert.ToBase64String(serialized);
        base64String = base64String.Replace(" ", "+");
        // Example: a length of 10 leaves 10 % 4 = 2, so 4 - 2 = 2 '=' characters are appended to
        // reach 12.
        var mod4 = base64String.Length % 4;

        if (mod4 > 0)
        {
            base64String += new string('=', (4 - mod4));
        }


        PlayerPrefs.SetString(string.Format("offlinechanges_{0}", UserData.UserId), base64String);
    }

    /// <summary>
    /// Deletes the stored entry for the current user and empties the in-memory list. Without user
    /// data nothing is touched.
    /// </summary>
    public void RemoveOfflineChanges()
    {
        if (UserData == null)
            return;

        if (PlayerPrefs.HasKey(string.Format("offlinechanges_{0}", UserData.UserId)))
        {
            PlayerPrefs.DeleteKey(string.Format("offlinechanges_{0}", UserData.UserId));
        }

        OfflineChanges.Clear();
    }

    /// <summary>
    /// Writes three PlayerPrefs entries: the serialized user data, the token JSON, and the tutorial
    /// step. GameLoaded and GoOffline read them back.
    /// </summary>
    public void SaveOfflineAccountData()
    {
        if (UserData == null)
            return;

        var accessToken = new JSONObject();
        var loginCount = 0;

        if (PlayerPrefs.HasKey("accesstoken.json"))
        {
            accessToken = JSONObject.Parse(PlayerPrefs.GetString("accesstoken.json"));
            // LoginCount carries over from the previous save and is incremented. Example: a stored
            // 4 is written back as 5.
            loginCount = (int)accessToken.GetNumber("LoginCount");
        }

        //UserData
        var serialized = UserData.Serialize();
        var base64String = Convert.ToBase64String(serialized);
        base64String = base64String.Replace(" ", "+");
        var mod4 = base64String.Length % 4;

        if (mod4 > 0)
        {
            base64String += new string('=', (4 - mod4));
        }
        PlayerPrefs.SetString("offlineaccount", base64String);

        //AccessToken
        accessToken = new JSONObject();
        // The login ID is taken from the loaded user data, not from the LoginId property.
        accessToken.Add("LoginId", new JSONValue(UserData.UserId));
        accessToken.Add("AccessToken", new JSONValue(AccessToken));
        accessToken.Add("PlatformType", new JSONValue((double)PlatformType));
        accessToken.Add("PlatformUserID", new JSONValue(UserData.PlatformUserID));
        accessToken.Add("LoginCount", new JSONValue(++loginCount));

        PlayerPrefs.SetString("accesstoken.json", accessToken.ToString());

        //Tutorial
        var tutorialToken = new JSONObject();
        tutorialToken.Add("CurrentTutorialStep", new JSONValue((double)UserData.CurrentTutorialStep));
        PlayerPrefs.SetString("tutorial.json", tutorialToken.ToString());
    }

    /// <summary>
    /// Restores UserData from the offline copy. Returns false when none was saved.
    /// </summary>
    private bool ReadOfflineAccountData()
    {
        if (!PlayerPrefs.HasKey("offlineaccount"))
            return false;

        //UserData
        var serialized = PlayerPrefs.GetString("offlineaccount");
        var bsAccount = new ByteStream(Convert.FromBase64String(serialized), false);
        UserData = new UserData(bsAccount);
        return true;
    }

    public void SaveOfflineHeroData()
    {
        if (Heroes == null)
            return;

        var serialized = Hero.SerializeDictionary(Heroes);
        var base64String = Convert.ToBase64String(serialized);
        base64String = base64String.Replace(" ", "+");
        var mod4 = base64String.Length % 4;

        if (mod4 > 0)
        {
            base64String += new string('=', (4 - mod4));
        }

        PlayerPrefs.SetString("offlineaccount_heroes", base64String);
    }

    /// <summary>
    /// Replaces Heroes with the saved copy. Returns false when no copy exists.
    /// </summary>
    private bool ReadOfflineHeroData()
    {
        if (!PlayerPrefs.HasKey("offlineaccount_heroes"))
            return false;

        var serialized = PlayerPrefs.GetString("offlineaccount_heroes");
        var bsHeroes = new ByteStream(Convert.FromBase64String(serialized), false);
        Heroes = Hero.DeserializeDictionary(bsHeroes);
        return true;
    }

    public void DeleteOfflineHeroData()
    {
        if (!PlayerPrefs.HasKey("offlineaccount_heroes"))
            return;

        PlayerPrefs.DeleteKey("offlineaccount_heroes");
    }

    public void SyncOfflineABs(int maxAchievedMapId)
    {
        AssetBundleController.SyncOfflineModeABs(maxAchievedMapId);
    }

    public int GetOfflineModeUncompleteABsCount(int maxAchievedMapId)
    {
        return AssetBundleController.GetOfflineModeUncompleteABs(maxAchievedMapId).Count;
    }
    #endregion

    public void NextLevel()
    {
        Log.Warning("Legendary Team - NextLevel", string.Empty);
        StartCoroutine(NextLevelOperations());
    }

    public bool nextLevel { get; set; }

    /// <summary>
    /// Animates the next stage's waypoint on the map, then opens level selection for it. A waypoint
    /// with StageId equal to the current stage plus one must exist.
    /// </summary>
    IEnumerator NextLevelOperations()
    {
        nextLevel = true;

        Log.Warning("Next Level Operations Coroutine", string.Empty);

        MapController.IsAutomatedMap = true;

        var targetStageId25 = MapController.SelectedStageId25 + 1;
        Button_Map_ClickableWaypoint targetPoint = null;

        foreach (Button_Map_ClickableWaypoint point in MapController.ClickableWaypoints.Values)
        {
            // Press-scale feedback is turned off on every waypoint during the automated move.
            point.transform.FindChild("ClickArea")
                .GetComponent<UIButtonScale>().enabled = false;

            if (point.StageId == targetStageId25)
            {
                targetPoint = point;
            }
        }

        OpenWindow(LegendaryTeamWindows.Map);

        // The expression reduces to Time.fixedDeltaTime, so the scale changes by one physics
        // step's length per fixed update.
        float unitChange = (Time.fixedDeltaTime * 0.5f) / 0.5f;
        Vector3 unitChangeVector = new Vector3(unitChange, unitChange, 0);
        yield return new WaitForFixedUpdate();

        Log.Warning("Time Before : " + Time.time, string.Empty);

        // The loop runs 50 steps: 25 growing, one pinned at 1.5, and 24 shrinking. Example: from
        // scale 1 with a 0.02 step, growth reaches 1.5 and shrinking ends at 1.02.
        for (float i = 0; i < 25; i += 0.5f)
        {
            if (i < 12.5f)
            {
                targetPoint.transform.localScale += unitChangeVector;
            }
            else
            {
                if (i == 12.5f)
                {
                    targetPoint.transform.localScale = new Vector3(1.5f, 1.5f, 0);
                }
                else
                {
                    targetPoint.transform.localScale -= unitChangeVector;
                }
            }
            yield return new WaitForFixedUpdate();
        }

        MapController.SelectedStageId25 = targetStageId25;
        LevelSelectionController.InitiliazeLevelSelectionWindow(true);
    }

    /// <summary>
    /// Returns to the main menu. OnMainWindowChanged then joins the arena queue once the menu is
    /// shown.
    /// </summary>
    public void FightAgain()
    {
        MainWindowChanged += OnMainWindowChanged;
        OpenWindow(LegendaryTeamWindows.MainMenu);
    }

    /// <summary>
    /// Maps a Unity SystemLanguage name to a locale code. Only English and Turkish are recognised,
    /// and anything else becomes en-US.
    /// </summary>
    public string GetIsoLanguage(string language)
    {
        switch (language)
        {
            case "English":
                return "en-US";

            case "Turkish":
                return "tr";

            default:
                return "en-US";
        }
    }

    #region Settings Read/Write

    private void SaveSettings()
    {
        JSONObject data = new JSONObject();
        data.Add("Language", new JSONValue(PanLocManager.Instance.CurrentLanguage));

        File.WriteAllText(Path.Combine(Application.persistentDataPath, "settings.json"), data.ToString());
    }

    /// <summary>
    /// Keeps the saved language only when it equals the system language's mapping. Example: system
    /// Turkish with "en-US" saved resets to "tr" and rewrites the file.
    /// </summary>
    private void LoadSettings()
    {
        if (File.Exists(Path.Combine(Application.persistentDataPath, "settings.json")))
        {
            var data = JSONObject.Parse(File.ReadAllText(Path.Combine(Application.persistentDataPath, "settings.json")));

            if (GetIsoLanguage(Application.systemLanguage.ToString()) == data.GetString("Language"))
            {
                PanLocManager.Instance.CurrentLanguage = data.GetString("Language");
            }
            else
            {
                LoadDefaultSettings();
            }
        }
        else
        {
            LoadDefaultSettings();
        }
    }

    private void LoadDefaultSettings()
    {
        PanLocManager.Instance.CurrentLanguage = GetIsoLanguage(Application.systemLanguage.ToString());
        SaveSettings();
    }

    #endregion

    #region Custom Methods

    /// <summary>
    /// Runs the action after the next fixed update. No coroutine starts once the application is
    /// quitting.
    /// </summary>
    public void DoAfterFixedUpdate(Action action)
    {
        if (_isAppQuiting)
            return;

        StartCoroutine(DoAfterFixedUpdateCoroutine(action));
    }

    private IEnumerator DoAfterFixedUpdateCoroutine(Action action)
    {
        yield return new WaitForFixedUpdate();
        action();
    }
	
	/// <summary>
	/// Runs the action after the given number of seconds of scaled time. Unlike DoAfterFixedUpdate,
	/// it does not check the quitting flag.
	/// </summary>
	public void DoAfterGivenTime(float seconds, Action action)
    {
        StartCoroutine(DoAfterGivenTimeCoroutine(seconds, action));
    }

    private IEnumerator DoAfterGivenTimeCoroutine(float seconds, Action action)
    {
        yield return new WaitForSeconds(seconds);
        action();
    }

    #endregion

    #region Web Request Operations

    public void StartWebRequest(WWWForm wwwForm, string urlType, Action<string> complationHandler)
    {
        StartCoroutine(WebRequest(wwwForm, urlType, complationHandler));
    }

    /// <summary>
    /// Posts the form when one is given and otherwise issues a GET. The handler receives the
    /// response text, or null after logging the error.
    /// </summary>
    IEnumerator WebRequest(WWWForm wwwForm, string urlType, Action<string> complationHandler)
    {
        var www = wwwForm != null ? new WWW(urlType, wwwForm) : new WWW(urlType);
        using (www)
        {
            yield return www;

            if (string.IsNullOrEmpty(www.error))
            {
                complationHandler(www.text);
            }
            else
            {
                Log.Warning(www.error, string.Empty);
                complationHandler(null);
            }
        }

        www.Dispose();
    }

    #endregion

    #region Slot Machine

    public void GetSlotPicture(StoreItemInfo storeItemInfo, string link)
    {
        StartCoroutine(GetSlotPictureOperations(storeItemInfo, link));
    }

    /// <summary>
    /// On success the downloaded texture is applied and attached to the store item. On error the
    /// item is left unchanged.
    /// </summary>
    IEnumerator GetSlotPictureOperations(StoreItemInfo storeItemInfo, string link)
    {
        var www = new WWW(link);
        yield return www;

        if (www.error != null)
            yield break;

        var texture2D = www.texture;
        www.Dispose();

        texture2D.Apply();
        storeItemInfo.Texture = texture2D;
    }

    #endregion


    #region Time Out Operations

    private bool _isCoroutineWorking;
    private Coroutine _timeoutCoroutine;

    /// <summary>
    /// Only one timeout runs at a time. A call while one is active is ignored, even with a
    /// different action.
    /// </summary>
    public void WaitAndTimeOut(int timeOutTime, Action actionToInvoke = null)
    {
        if (_isCoroutineWorking)
            return;

        _isCoroutineWorking = true;
        _timeoutCoroutine = StartCoroutine(WaitAndTimeOutCoroutine(timeOutTime, actionToInvoke));
    }

    /// <summary>
    /// Cancels the running timeout, so its action never runs.
    /// </summary>
    public void StopWaitAndTimeOut()
    {
        if (!_isCoroutineWorking)
            return;

        _isCoroutineWorking = false;
        StopCoroutine(_timeoutCoroutine);
    }

    /// <summary>
    /// Counts the seconds down by Time.deltaTime between fixed-update waits. The action runs once
    /// the count reaches zero or below.
    /// </summary>
    IEnumerator WaitAndTimeOutCoroutine(int timeOutTime, Action actionToInvoke = null)
    {
        float time = timeOutTime;

        while (time > 0)
        {
            time -= Time.deltaTime;
            yield return new WaitForFixedUpdate();
        }

        _isCoroutineWorking = false;

        if (actionToInvoke != null)
        {
            actionToInvoke();
        }

        Log.Warning("LT.cs: Closing Info Screen after " + timeOutTime + " seconds!", string.Empty);
    }


    #endregion

    #region Save And Load UserData Settings

    /// <summary>
    /// Sends the user's game options to the server unreliably. The one-shot response handler only
    /// logs the returned code.
    /// </summary>
    public void SaveUserDataSettings()
    {
        PhotonGameClient.OperationResponseReceived += UserDataGameSettings_OperationResponseReceived;
        PhotonGameClient.Instance.SendOperationRequest(OperationCode.UpdateUserGameOptions,
            new Dictionary<byte, object>
                {{(byte) ParameterCode.GameOptions, UserData.SerializeUserOptions(UserData.GameOptions)}},
            RequestTypes.Unreliable);
    }

    private void UserDataGameSettings_OperationResponseReceived(OperationCode operationCode, OperationResponse operationResponse, bool isSuccessful)
    {
        PhotonGameClient.OperationResponseReceived -= UserDataGameSettings_OperationResponseReceived;
        Log.Warning(((ErrorCode)operationResponse.ReturnCode).ToString(), "UserDataGameSettings_OperationResponseReceived");
    }

    private void LoadUserSettings()
    {
        Game.UserDataReceived += UserDataGameSettings_UserDataReceived;
    }

    /// <summary>
    /// Stays attached for every UserDataReceived on the mode it was hooked to. It adds any missing
    /// avatar panel, heal pad or tap-to-move option as false, and sends an update only when
    /// something was added.
    /// </summary>
    private void UserDataGameSettings_UserDataReceived(bool isSuccessful, string userID)
    {
        if (!isSuccessful)
            return;

        if (UserData == null || UserData.GameOptions == null)
            return;

        var isUpdateNeed = false;

        if (!UserData.GameOptions.ContainsKey(UserGameOptions.AvatarPanel))
        {
            UserData.GameOptions.Add(UserGameOptions.AvatarPanel, false);
            isUpdateNeed = true;
        }

        if (!UserData.GameOptions.ContainsKey(UserGameOptions.HealPad))
        {
            UserData.GameOptions.Add(UserGameOptions.HealPad, false);
            isUpdateNeed = true;
        }

        if (!UserData.GameOptions.ContainsKey(UserGameOptions.TapToMoveOrAttack))
        {
            UserData.GameOptions.Add(UserGameOptions.TapToMoveOrAttack, false);
            isUpdateNeed = true;
        }

        if (isUpdateNeed)
        {
            SaveUserDataSettings();
        }
    }

    /// <summary>
    /// Statuses are stored as numbers and read back with casts in LoadGeneralSettings.
    /// </summary>
    public void SaveGeneralSettings()
    {
        JSONObject data = new JSONObject();
        data.Add("IsNotificationsEnable", new JSONValue(IsNotificationsEnable));
        data.Add("MusicVolume", new JSONValue(MusicVolume));
        data.Add("SoundVolume", new JSONValue(SoundVolume));
        data.Add("MusicStatus", new JSONValue((double)MusicStatus));
        data.Add("SoundStatus", new JSONValue((double)SoundStatus));

        File.WriteAllText(Path.Combine(Application.persistentDataPath, "generalSettings.json"), data.ToString());
    }

    /// <summary>
    /// Missing keys fall back: notifications on, both volumes 1, and both statuses the enum value
    /// 0.
    /// </summary>
    public void LoadGeneralSettings()
    {
        if (File.Exists(Path.Combine(Application.persistentDataPath, "generalSettings.json")))
        {
            var data = JSONObject.Parse(File.ReadAllText(Path.Combine(Application.persistentDataPath, "generalSettings.json")));

            // Each assignment below goes through its property setter, which fires its event and
            // saves the file. The file holds all five loaded values once the last line runs.
            IsNotificationsEnable = !data.ContainsKey("IsNotificationsEnable") || data["IsNotificationsEnable"].Boolean;
            MusicVolume = (float)(data.ContainsKey("MusicVolume") ? data["MusicVolume"].Number : 1);
            SoundVolume = (float)(data.ContainsKey("SoundVolume") ? data["SoundVolume"].Number : 1);
            MusicStatus = (AudioStatus)(int)(data.ContainsKey("MusicStatus") ? data["MusicStatus"].Number : 0);
            SoundStatus = (AudioStatus)(int)(data.ContainsKey("SoundStatus") ? data["SoundStatus"].Number : 0);
        }
        else
        {
            LoadDefaultGeneralSettings();
        }
    }

    private void LoadDefaultGeneralSettings()
    {
        IsNotificationsEnable = true;
        MusicVolume = 1;
        SoundVolume = 1;
        MusicStatus = AudioStatus.On;
        SoundStatus = AudioStatus.On;
    }

    #endregion

    #region Full Screen Operations

    /// <summary>
    /// Unity applies the fullscreen switch later, not on this line, so ResolutionChanged is raised
    /// 0.2 seconds afterwards instead of at once.
    /// </summary>
    public void FullScreenOperations()
    {
        if (ResolutionChangingStarted != null)
        {
            ResolutionChangingStarted();
        }

        Screen.fullScreen = !Screen.fullScreen;

        DoAfterGivenTime(0.2f, () =>
        {
            if (ResolutionChanged != null)
            {
                ResolutionChanged();
            }
        });
    }

    /// <summary>
    /// The sprite shows the action the button will perform. In full screen it shows the close icon,
    /// in a window the open icon.
    /// </summary>
    public void ArrangeFullScreenSprite(UISprite mainMenuButtonSprite, UISprite settingsButtonSprite, FullScreenButtonLocations fullScreenButtonLocation)
    {
        if (fullScreenButtonLocation == FullScreenButtonLocations.MainMenu)
        {
            mainMenuButtonSprite.spriteName = Screen.fullScreen ? "iconMainMenuFullscreenClose" : "iconMainMenuFullscreenOpen";
        }
        else if (fullScreenButtonLocation == FullScreenButtonLocations.GeneralSettings)
        {
            settingsButtonSprite.spriteName = Screen.fullScreen ? "iconSettingsFullscreenClose" : "iconSettingsFullscreenOpen";
        }
    }

    /// <summary>
    /// The previous text is kept in _fullScreenString. The label names the mode the button switches
    /// to.
    /// </summary>
    public void ArrangeFullScreenLabel(UILabel label)
    {
        _fullScreenString = label.text;
        label.text = Screen.fullScreen ? Loc.Game_Windowed : Loc.Game_FullScreen;
    }

    #endregion

    #region Log Out Operations

    /// <summary>
    /// Online, logout needs loaded heroes and first turns notifications off on the server, with
    /// LogOut running when that completes. Offline, only a simultaneous login may log out.
    /// Otherwise an error is shown.
    /// </summary>
    public void StartLogOutOperations()
    {
        if (Game is OnlineMode)
        {
            if (Heroes == null)
                return;

            InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Loading, string.Empty);

            if (!IsSimultaneousLogin)
            {
                Game.ToogleNotificationCompleted += LogOut;
                MainMenuController.SettingsWindow.NotificationPhotonEvent(false, string.Empty, true);
            }
            else
            {
                LogOut();
            }
        }
        else
        {
            if (IsSimultaneousLogin)
            {
                LogOut();
            }
            else
            {
                InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, Loc.LogOut_Offline_Error, 0, 0, string.Empty);
            }
        }
    }

    /// <summary>
    /// Clears the stored token, progress, per-user achievement keys and offline hero data, resets
    /// every controller, and returns to the main menu with the guest warning.
    /// </summary>
    public void LogOut()
    {
        Game.ToogleNotificationCompleted -= LogOut;

        MainMenuController.ProfileInformationsWindow.gameObject.SetActive(false);

        //Common Operations
        if (PlayerPrefs.HasKey("accesstoken.json"))
        {
            PlayerPrefs.DeleteKey("accesstoken.json");
        }

        if (PlayerPrefs.HasKey("LastSuccessStageID"))
        {
            PlayerPrefs.DeleteKey("LastSuccessStageID");
        }

        // The field is cleared along with its PlayerPrefs key, so LastSuccessStageID falls back to
        // user data or 1 after the next login.
        _lastSuccessStageID = 0;


        if (PlayerPrefs.HasKey("IsAutoAttackEnabled"))
        {
            PlayerPrefs.DeleteKey("IsAutoAttackEnabled");
        }

        if (PlayerPrefs.HasKey("LastUnlockedContinent"))
        {
            PlayerPrefs.DeleteKey("LastUnlockedContinent");
        }

        if (UserData != null)
        {
            if (PlayerPrefs.HasKey(string.Format("{0}_claimedAchievements.json", UserData.UserId)))
            {
                PlayerPrefs.DeleteKey(string.Format("{0}_claimedAchievements.json", UserData.UserId));
            }

            if (PlayerPrefs.HasKey(string.Format("{0}_sharedAchievements.json", UserData.UserId)))
            {
                PlayerPrefs.DeleteKey(string.Format("{0}_sharedAchievements.json", UserData.UserId));
            }
        }

        DeleteOfflineHeroData();
        ResetHeroes();
        OfflineChanges.Clear();
        Activities.Clear();

        // Raised before Game.LogOut so that game-client failures during the teardown are not
        // retried.
        Logout = true;
        Game.LogOut();
        ConnectionHelper.LogOut();
               
        PlatformType = PlatformTypes.None;
        IsGameAlreadyStarted = false;
        IsUserDataEventListenedSuccessfully = false;
        ForcedWindow = LegendaryTeamWindows.None;
        GameController.IsAutoAttackEnabled = false;
        AIController.IsAIControllerActive = false;

        SocialControl.LogOut();
        CommonUIController.LogOut();
        GoalsController.LogOut();
        RankingController.LogOut();
        ChatController.LogOut();
        GuildController.LogOut();
        StoreController.LogOut();
        VaultController.ItemUpgrade.LogOut();
        MainMenuController.SpecialOfferController.Logout();

        if (AchievementController.Current != null)
        {
            AchievementController.Current.LogOut();
        }

        if (TutorialController != null)
        {
            TutorialController.LogOut();
        }

        AccessToken = null;
        WindowController.Instance.SetVisibleResourceBars(VisibleResourceBars.None);
        // The mode goes back to the OnlineMode component, reusing it when present, so the next
        // login runs online.
        Game = gameObject.GetComponent<OnlineMode>() ? gameObject.GetComponent<OnlineMode>() : gameObject.AddComponent<OnlineMode>();

        Game.FireLogOutCompleted(true);

        // When another window is showing, the main menu opens first and LogOut_MainMenuOpened
        // opens the guest warning afterwards.
        if (CurrentWindow != LegendaryTeamWindows.MainMenu)
        {
            MainWindowChanged += LogOut_MainMenuOpened;
            OpenWindow(LegendaryTeamWindows.MainMenu, true);
        }
        else
        {
            // On the main menu already: its child windows (the settings, the loading screen) close before the guest warning opens.
            DoAfterGivenTime(0.3f, () =>
            {
                WindowController.Instance.OpenChildWindow(WindowIdentifiers.AuthorizationMenuGuestWarning, true);
            });
        }
    }

    /// <summary>
    /// One-shot. It waits for the main menu, then opens the guest warning after 0.3 seconds.
    /// </summary>
    void LogOut_MainMenuOpened(LegendaryTeamWindows curWindow)
    {
        if (curWindow != LegendaryTeamWindows.MainMenu)
            return;

        MainWindowChanged -= LogOut_MainMenuOpened;

        DoAfterGivenTime(0.3f, () =>
        {
            WindowController.Instance.OpenChildWindow(WindowIdentifiers.AuthorizationMenuGuestWarning);
        });
    }

    #endregion

    /// <summary>
    /// Returns the rotated-image atlas for a character type. UserCharacter maps to the Gladiator
    /// atlas, and unlisted types return null.
    /// </summary>
    public UIAtlas FindAndReturnCharacterAtlas(CharacterTypes characterType)
    {
        switch (characterType)
        {
            case CharacterTypes.UserCharacter:
                return AtlasGladiator;
            case CharacterTypes.Hunter:
                return AtlasHunter;
            case CharacterTypes.Paladin:
                return AtlasPaladin;
            case CharacterTypes.Priest:
                return AtlasPriest;
            case CharacterTypes.Sinlord:
                return AtlasSinlord;
            case CharacterTypes.Wizard:
                return AtlasWizard;
            case CharacterTypes.Monk:
                return AtlasMonk;
            case CharacterTypes.Assasin:
                return AtlasAssassin;
        }
        return null;
    }

    #region Event Fireing Operations

    public void FireEscapeButtonPressed()
    {
        if (EscapeButtonPressed != null)
        {
            EscapeButtonPressed();
        }
    }

    public void FireCloseSubwindowButtonClicked()
    {
        if (CloseSubwindowButtonClicked != null)
        {
            CloseSubwindowButtonClicked();
        }
    }

    public void FireSoundVolumeChanged(float currentVolume)
    {
        if (SoundVolumeChanged != null)
        {
            SoundVolumeChanged(currentVolume);
        }
    }

    public void FireMusicVolumeChanged(float currentVolume)
    {
        if (MusicVolumeChanged != null)
        {
            MusicVolumeChanged(currentVolume);
        }
    }

    public void FireSoundStatusChanged(AudioStatus currentStatus)
    {
        if (SoundStatusChanged != null)
        {
            SoundStatusChanged(currentStatus);
        }
    }

    public void FireMusicStatusChanged(AudioStatus currentStatus)
    {
        if (MusicStatusChanged != null)
        {
            MusicStatusChanged(currentStatus);
        }
    }

    public void FireActiveWindowChanged(LegendaryTeamWindows window)
    {
        if (MainWindowChanged != null)
        {
            MainWindowChanged(window);
        }
    }

    /// <summary>
    /// Subscribers such as CompleteUserDataOperations and StartMainMenuFirstTime detach themselves,
    /// so each load signal reaches them once.
    /// </summary>
    public void FireAssetBundlesLoaded()
    {
        if (AssetBundlesLoaded != null)
        {
            AssetBundlesLoaded();
        }
    }

    #endregion
}
