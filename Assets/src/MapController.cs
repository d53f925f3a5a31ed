/*
 * Drives the world map: pan and pinch-zoom with momentum on MapContainer, tutorial-dependent
 * buttons, and the server round trips that start a stage or eternal fight or join and leave the
 * arena queue. Setting SelectedStageId or SelectedStageDifficulty starts a stage: BeginStage, then
 * BeginStageCompleted, an optional interstitial, CompleteBeginStageOperations, then a window close
 * or energy animation, asset loading and the Game window. _isInTransaction makes repeated requests
 * return early until a response clears it. Gestures come from VallarixGestureManager events, and
 * the mouse wheel is replayed as a pinch; ClampInsideMap bounds each gesture-driven position by
 * the current zoom.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using Assets.Dranolio.PanLog;
using Assets.Scripts.GUI.Window;

using LegendaryLibrary.Models.General.MapData;
using LegendaryLibrary.Photon.Operations;

using ExitGames.Client.Photon;
using LegendaryLibrary.Models.General;
using System.Collections;

public class MapController : MonoBehaviour
{
    public PanLog Log = new PanLog("MapController", DebugLevels.None);
    public UITexture RightMapTexture;
    public UITexture LeftMapTexture;
    public bool IsAnimated;
    /// <summary>
    /// Upper zoom limit: ZoomSoFar is clamped to the range from 1 to this value, and ClampInsideMap
    /// allows its widest pan at this zoom.
    /// </summary>
    public float ZoomFactor;
    public Transform MapContainer;
    public Transform ArenaButton;
    public Transform BackButton;
    public Transform PvpButton;
    public UILabel PvpDescription;
    public Transform EternalButton;
    public UILabel EternalDescription;
    public Dictionary<int, Button_Map_Waypoint> Waypoints = new Dictionary<int, Button_Map_Waypoint>();
    /// <summary>
    /// Whenever automated mode ends, the UIButtonScale on each entry's SpriteFlag child is
    /// re-enabled.
    /// </summary>
    public Dictionary<int, Button_Map_ClickableWaypoint> ClickableWaypoints = new Dictionary<int, Button_Map_ClickableWaypoint>();

    /// <summary>
    /// Filled lazily by RegisterMapEffect and grouped by effect kind; stays null until the first
    /// registration.
    /// </summary>
    public Dictionary<MapEffectsEnum, List<MapEffects>> MapEfffectsDictionary;

    /// <summary>
    /// Backing fields; the public setters start stages, while StartOfflineEternalFight reads these
    /// directly.
    /// </summary>
    private int _selectedStageId;
    private MapModes _selectedStageDifficulty;
    private bool _isAutomatedMap;

    #region Private Fields

    private LegendaryTeam _lt;
    /// <summary>
    /// True while a window opening has removed the gesture listeners, so the next closing adds them
    /// back once and openings in between do not remove them again.
    /// </summary>
    private bool _alreadyDisabledListeners = false;

    private Color _redColor = new Color(0.725f, 0, 0);
    private Color _blackColor = new Color(0, 0, 0);

    private float _screenSizeFactor;
    /// <summary>
    /// On the first enable, Unity runs OnEnable before Start, so this is still false and Start does
    /// the first placement; later enables reset position and zoom themselves.
    /// </summary>
    private bool _isInitialized = false;

    /// <summary>
    /// Saved in OnEnable before the bar is moved to the origin, and restored in OnDisable.
    /// </summary>
    private Vector2 _energyBarPos;

    #region Caches

    /// <summary>
    /// Energy-bar position used whenever the insufficient-energy window is opened.
    /// </summary>
    private readonly Vector2 _notEnoughEnergyEnergyBarPos = new Vector2(0f, -130f);

    private readonly Vector2 _mapStartPosition = new Vector2(-100, -10);
    #endregion Caches

    /// <summary>
    /// Holds the last five drag deltas; ApplyMomentum averages them.
    /// </summary>
    private Queue<Vector2> _momentumQueue;
    /// <summary>
    /// Holds the last five pinch deltas; ApplyZoomMomentum averages them.
    /// </summary>
    private Queue<float> _zoomMomentumQueue;

    /// <summary>
    /// Indexed by LastPlayedMapId / 5 in ArrangeContinentZoomIn.
    /// </summary>
    private List<Vector2> _continentZoomLocationList;

    private float _modifiedPinch = 0.0f;
    private float _zoomSoFar = 0f;
    /// <summary>
    /// Setting clamps to the range from 1 to ZoomFactor and applies the result as MapContainer's
    /// scale; with ZoomFactor 3, setting 3.4 stores 3.
    /// </summary>
    private float ZoomSoFar
    {
        get { return _zoomSoFar; }
        set
        {
            _zoomSoFar = Mathf.Clamp(value, 1, ZoomFactor);
            MapContainer.localScale = Vector2.one * _zoomSoFar;
        }
    }

    /// <summary>
    /// Direction of the current pinch; a change of direction re-anchors the interpolation in
    /// PinchMove.
    /// </summary>
    private bool _isZoomingIn = false;

    /// <summary>
    /// Zoom range left in the current direction: up to ZoomFactor when zooming in, down to 1 when
    /// zooming out. Values of 0.01 or less mean the limit has been reached.
    /// </summary>
    private float _pinchZoomLerpFactor;
    /// <summary>
    /// Zoom when the current direction began; the zoom-in interpolation measures progress from
    /// here.
    /// </summary>
    private float _pinchStartZoomFactor;
    private Vector2 _pinchZoomInTarget = Vector2.zero;
    private Vector2 _pinchZoomOutTarget = Vector2.zero;
    /// <summary>
    /// MapContainer position when the current direction began; the interpolation runs between this
    /// and the target.
    /// </summary>
    private Vector2 _zoomChangePosition;

    /// <summary>
    /// Pinch state pair: a begin is ignored until the previous pinch has ended, and a move or end
    /// is ignored outside a pinch.
    /// </summary>
    private bool _isPinchEnded = true;
    private bool _isPinchBegin = false;

    /// <summary>
    /// Guards stage, eternal and arena requests so they run one at a time; cleared by responses,
    /// each enable, and DisableButtonTransaction.
    /// </summary>
    private bool _isInTransaction;

    #endregion Private Fields

    #region Properties


    /// <summary>
    /// Every set acts, even with an unchanged value. In automated mode the stage starts at once
    /// with the stored difficulty. Otherwise, in Offline mode (except tutorial step Intro1) or
    /// Eternal mode, it opens the InformationScreenInsufficientEnergy child window.
    /// </summary>
    public int SelectedStageId
    {
        get { return _selectedStageId; }
        set
        {
            _selectedStageId = value;

            if (IsAutomatedMap)
            {
                Log.Warning("Selected Stage Id Atandı");
                BeginStage();
            }
            else if ((LT.Game.CurrentBattleMode == BattleModes.Offline && LT.CurrentTutorialStep != TutorialSteps.Intro1) || LT.Game.CurrentBattleMode == BattleModes.Eternal)
            {
                WindowController.Instance.OpenChildWindow(WindowIdentifiers.InformationScreenInsufficientEnergy, false, true, VisibleResourceBars.Current);
            }
        }
    }

    /// <summary>
    /// Eternal mode starts the eternal fight; otherwise the stage begins only while this GameObject
    /// is active, using the id set before.
    /// </summary>
    public MapModes SelectedStageDifficulty
    {
        get { return _selectedStageDifficulty; }

        set
        {
            _selectedStageDifficulty = value;
            if (LT.Game.CurrentBattleMode == BattleModes.Eternal)
            {
                StartOfflineEternalFight();
            }
            else if (this.gameObject.activeSelf)
            {
                BeginStage();
            }
        }
    }

    /// <summary>
    /// Only mirrors the flag into DisableListeners and DisableClick; no gesture handlers are added
    /// or removed here, and OnEnable is what reads DisableListeners.
    /// </summary>
    public bool IsAutomatedMap
    {
        get
        {
            return _isAutomatedMap;
        }

        set
        {
            _isAutomatedMap = value;
            if (_isAutomatedMap)
            {
                DisableListeners = true;
                DisableClick = true;
            }
            else
            {
                DisableListeners = false;
                DisableClick = false;
            }
        }
    }

    /// <summary>
    /// When set at enable time, OnEnable skips normal listener activation, joins the arena queue,
    /// ends automated mode and clears this flag.
    /// </summary>
    public bool FightAgain { get; set; }

    public bool DisableListeners { get; set; }

    public bool DisableClick { get; set; }

    /// <summary>
    /// Looked up from LegendaryTeam.Instance on first use and cached.
    /// </summary>
    public LegendaryTeam LT
    {
        get { return _lt ?? (_lt = LegendaryTeam.Instance); }
    }

    #endregion Properties

    private void Awake()
    {
        _continentZoomLocationList = new List<Vector2>()
        {
            new Vector2(117,180), // Europe 
            new Vector2(300,-100),// Asia
            new Vector2(57,-250),// Africa
            new Vector2(-310,-220),// South America
            new Vector2(-290,60),// North America
        };
        _screenSizeFactor = LegendaryTeam.DragFactor;

        // A texture assigned in the scene is kept; otherwise the downloaded bundle must already
        // contain this key, or the indexer throws.
        if(RightMapTexture.mainTexture == null)
        {
            RightMapTexture.mainTexture = LT.PanAssetBundle.DownloadedTextures[string.Format("mapRight")];
        }
        if (LeftMapTexture.mainTexture == null)
        {
            LeftMapTexture.mainTexture = LT.PanAssetBundle.DownloadedTextures[string.Format("mapLeft")];
        }
    }

    /// <summary>
    /// The momentum queues are created here, so gesture handlers depend on Start having run. The
    /// view is reset to the start position at zoom 1.25, then ArrangeContinentZoomIn moves it to
    /// zoom 1.75 over a continent.
    /// </summary>
    private void Start()
    {
        _isInitialized = true;
        _momentumQueue = new Queue<Vector2>();
        _zoomMomentumQueue = new Queue<float>();
        MapContainer.localPosition = _mapStartPosition;

        ZoomSoFar = 1.25f;

        ArrangeContinentZoomIn(1.75f);
    }

    /// <summary>
    /// Subscribes to window events, routes NGUI events that hit no collider to the map, and hides
    /// the currency panel. In online mode it shows the energy panel, and the rank panel from
    /// WarningArena on; otherwise it hides the energy panel.
    /// </summary>
    private void OnEnable()
    {
        WindowController.WindowOpening += MapController_WindowOpening;
        WindowController.WindowClosing += MapController_WindowClosing;

        UICamera.fallThrough = gameObject;

        LT.CommonUIController.CurrencyPanel.SetActive(false);

        if (LT.Game is OnlineMode)
        {
            if (LT.CurrentTutorialStep >= TutorialSteps.WarningArena)
            {
                LT.CommonUIController.InitializeRank(false);
                LT.CommonUIController.RankPanel.gameObject.SetActive(true);
            }

            LT.CommonUIController.EnergyPanelController.gameObject.SetActive(true);
        }
        else
        {
            LT.CommonUIController.EnergyPanelController.gameObject.SetActive(false);
        }

        // The position is saved before the bar moves to the origin, so OnDisable can put it back.
        _energyBarPos = LT.CommonUIController.EnergyPanelController.transform.localPosition;
        LT.CommonUIController.EnergyPanelController.gameObject.transform.localPosition = Vector2.zero;

        // The add-energy button is usable only from tutorial step SummonMage onward.
        if (LT.CurrentTutorialStep >= TutorialSteps.SummonMage)
        {
            LT.CommonUIController.ButtonEnergyAddMore.EnableAddEnergyButton();
        }
        else
        {
            LT.CommonUIController.ButtonEnergyAddMore.DisableAddEnergyButton();
        }

        // Disable map Listeners in Intro
        if (LT.CurrentTutorialStep > TutorialSteps.Intro5 && !DisableListeners && !FightAgain)
        {
            this.ActivateListeners();
        }

        // Runs only on re-enables; the first enable leaves placement to Start.
        if (_isInitialized)
        {
            MapContainer.localPosition = _mapStartPosition;

            ZoomSoFar = 1.25f;

            ArrangeContinentZoomIn();
        }

        // The back button is hidden from SummoningIntro through HitArea; otherwise it is shown
        // unless the map is automated.
        if (LT.CurrentTutorialStep >= TutorialSteps.SummoningIntro && LT.CurrentTutorialStep <= TutorialSteps.HitArea)
            BackButton.gameObject.SetActive(false);
        else
            BackButton.gameObject.SetActive(!this.IsAutomatedMap);

        // Battle mode is reset to Offline on every enable; a successful arena join switches it to
        // Online.
        LT.Game.CurrentBattleMode = BattleModes.Offline;

        // The listener activation above excludes FightAgain, so this path adds the listeners
        // itself after rejoining the queue and ending automated mode.
        if (FightAgain)
        {
            JoinArenaQueue();
            IsAutomatedMap = false;
            FightAgain = false;
            ActivateListeners();

            foreach (var waypoint in ClickableWaypoints.Values)
            {
                waypoint.transform.FindChild("SpriteFlag").GetComponent<UIButtonScale>().enabled = true;
            }
        }

        // The transaction flag is cleared at the end of every enable.
        _isInTransaction = false;
    }

    /// <summary>
    /// Undoes OnEnable: detaches window events, hides the rank and energy panels, restores the bar
    /// position and removes the gesture listeners.
    /// </summary>
    private void OnDisable()
    {
        WindowController.WindowOpening -= MapController_WindowOpening;
        WindowController.WindowClosing -= MapController_WindowClosing;

        LT.CommonUIController.RankPanel.gameObject.SetActive(false);
        LT.CommonUIController.EnergyPanelController.gameObject.SetActive(false);
        LT.CommonUIController.EnergyPanelController.transform.localPosition = _energyBarPos;

        this.DeactivateListeners();
        this.DeactivateListeners();
    }

    /// <summary>
    /// From SummonMage onward, each wheel step is replayed as a full pinch at the cursor. Scrolling
    /// up gives +40 only while scale is below 3, and scrolling down always gives -40. Each step
    /// changes zoom by 40 / 300 ≈ 0.133 before clamping, followed by momentum. Nothing happens
    /// while the information screen, a map-tagged window or the differences window is open.
    /// </summary>
    private void Update()
    {
        if (LT.CurrentTutorialStep >= TutorialSteps.SummonMage)
        {
            float scroll = Input.GetAxis("Mouse ScrollWheel");
            float zoomDelta = 0f;

            if (scroll > 0f && MapContainer.localScale.x < 3f)
            {
                zoomDelta = 40f;
            }
            else if (scroll < 0f)
            {
                zoomDelta = -40f;
            }

            if (zoomDelta == 0f)
            {
                return;
            }

            if (LT.InformationScreenController.gameObject.activeInHierarchy
                || WindowController.Instance.IsWindowOpenedByType(WindowTags.Map)
                || WindowController.Instance.IsWindowOpened(WindowIdentifiers.OnlineOfflineDiffirences))
            {
                return;
            }

            VallarixGestureManager_OnPinchBegin(Input.mousePosition);
            VallarixGestureManager_OnPinchMove(zoomDelta);
            VallarixGestureManager_OnPinchEnd();
        }
    }

    /// <summary>
    /// Runs for every closing, not only the window whose opening removed the listeners. When the
    /// insufficient-energy window closes, the bar returns to the origin, and outside SummoningIntro
    /// through HitArea the close button and, online, the rank panel are shown.
    /// </summary>
    void MapController_WindowClosing(WindowData window)
    {
        if (_alreadyDisabledListeners)
        {
            _alreadyDisabledListeners = false;
            this.ActivateListeners();
            this.BackButton.gameObject.SetActive(true);
        }

        if (window.WindowIdentifier == WindowIdentifiers.InformationScreenInsufficientEnergy)
        {
            LT.CommonUIController.EnergyPanelController.transform.localPosition = Vector3.zero;
            if (LT.CurrentTutorialStep < TutorialSteps.SummoningIntro || LT.CurrentTutorialStep > TutorialSteps.HitArea)
            {
                LT.CommonUIController.CloseButton.gameObject.SetActive(true);
                if (LT.Game is OnlineMode)
                {
                    LT.CommonUIController.RankPanel.gameObject.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Only the first of nested openings removes the listeners and hides the back button. The close
    /// button is shown except at tutorial steps SummoningIntro and Intro5, and the eternal and
    /// arena buttons are refreshed on every opening.
    /// </summary>
    void MapController_WindowOpening(WindowData window)
    {
        if (!_alreadyDisabledListeners)
        {
            _alreadyDisabledListeners = true;
            this.DeactivateListeners();
            BackButton.gameObject.SetActive(false);
        }

        if (LT.CurrentTutorialStep != TutorialSteps.SummoningIntro && LT.CurrentTutorialStep != TutorialSteps.Intro5)
        {
            LT.CommonUIController.CloseButton.SetActive(true);
        }

        ArrangeEternalAndPvPButtonUI();
    }

    /// <summary>
    /// The arena unlocks at tutorial step WarningArena. Eternal fights need a max map id of at
    /// least 20 or a max mode of Hidden or Hard, and even then only the Facebook platform gets the
    /// button; guests see a description instead. Example: max id 19 in Normal mode shows the
    /// warning text in red.
    /// </summary>
    public void ArrangeEternalAndPvPButtonUI()
    {
        if (LT.CurrentTutorialStep >= TutorialSteps.WarningArena)
        {
            this.PvpDescription.color = this._blackColor;
            this.PvpDescription.text = Loc.MainMap_Online_Arena_Desc;
            this.PvpButton.gameObject.SetActive(true);
        }
        else
        {
            this.PvpDescription.color = this._redColor;
            this.PvpDescription.text = Loc.MainMap_Online_Arena_Warning;
            this.PvpButton.gameObject.SetActive(false);
        }

        if (LT.UserData.MaxAchievedMapId >= 20 || LT.UserData.MaxAchievedMapMode == MapModes.Hidden
            || LT.UserData.MaxAchievedMapMode == MapModes.Hard)
        {
            if (LT.PlatformType == PlatformTypes.Facebook)
            {
                this.EternalButton.gameObject.SetActive(true);
                this.EternalDescription.color = this._blackColor;
                this.EternalDescription.text = Loc.MainMap_Eternal_Fight_Desc;
            }
            else
            {
                this.EternalButton.gameObject.SetActive(false);
                this.EternalDescription.color = this._redColor;
                this.EternalDescription.text = Loc.Eternal_GuestDescription;
            }
        }
        else
        {
            this.EternalButton.gameObject.SetActive(false);
            this.EternalDescription.color = this._redColor;
            this.EternalDescription.text = Loc.Eternal_WarningDescription;
        }
    }

    /// <summary>
    /// Each call adds another subscription per event, so calls must stay paired with
    /// DeactivateListeners or gestures are handled twice.
    /// </summary>
    public void ActivateListeners()
    {
        VallarixGestureManager.OnPinchBegin += VallarixGestureManager_OnPinchBegin;
        VallarixGestureManager.OnPinchMove += VallarixGestureManager_OnPinchMove;
        VallarixGestureManager.OnPinchEnd += VallarixGestureManager_OnPinchEnd;
        VallarixGestureManager.OnDragBegin += VallarixGestureManager_OnDragBegin;
        VallarixGestureManager.OnDragMove += VallarixGestureManager_OnDragMove;
        VallarixGestureManager.OnDragEnd += VallarixGestureManager_OnDragEnd;
    }

    public void DeactivateListeners()
    {
        VallarixGestureManager.OnPinchBegin -= VallarixGestureManager_OnPinchBegin;
        VallarixGestureManager.OnPinchMove -= VallarixGestureManager_OnPinchMove;
        VallarixGestureManager.OnPinchEnd -= VallarixGestureManager_OnPinchEnd;
        VallarixGestureManager.OnDragBegin -= VallarixGestureManager_OnDragBegin;
        VallarixGestureManager.OnDragMove -= VallarixGestureManager_OnDragMove;
        VallarixGestureManager.OnDragEnd -= VallarixGestureManager_OnDragEnd;
    }

    /// <summary>
    /// Creates the dictionary and the list for a kind when first needed, then appends; registering
    /// the same effect twice stores it twice.
    /// </summary>
    public void RegisterMapEffect(MapEffects effect)
    {
        if (MapEfffectsDictionary == null)
        {
            MapEfffectsDictionary = new Dictionary<MapEffectsEnum, List<MapEffects>>();
        }

        if (!MapEfffectsDictionary.ContainsKey(effect.MapEffectsEnum))
        {
            MapEfffectsDictionary.Add(effect.MapEffectsEnum, new List<MapEffects>());
        }

        MapEfffectsDictionary[effect.MapEffectsEnum].Add(effect);
    }

    /// <summary>
    /// Shows the effect, resets it and plays a one-shot animation on track 1, recording its name. A
    /// cloud also plays the first registered light effect. A flower picks its animation from
    /// IsFlowerOpen without changing that flag. Unlisted kinds are only shown and reset.
    /// </summary>
    public void MapEffectPressed(MapEffects effect)
    {
        effect.EffectAnimation.alpha = 1;
        effect.EffectAnimation.Reset();
        switch (effect.MapEffectsEnum)
        {
            case MapEffectsEnum.Cloud:
                effect.EffectAnimation.state.SetAnimation(1, "animation", false);
                effect.CurrentAnimationName = "animation";
                if (MapEfffectsDictionary.ContainsKey(MapEffectsEnum.Light))
                {
                    MapEffectPressed(MapEfffectsDictionary[MapEffectsEnum.Light][0]);
                }
                break;

            case MapEffectsEnum.Flower:
                effect.EffectAnimation.state.SetAnimation(1, !effect.IsFlowerOpen ? "animation2" : "animation3", false);
                effect.CurrentAnimationName = !effect.IsFlowerOpen ? "animation2" : "animation3";
                break;

            case MapEffectsEnum.Graveyard:
                effect.EffectAnimation.state.SetAnimation(1, "animation2", false);
                effect.CurrentAnimationName = "animation2";
                break;

            case MapEffectsEnum.IceWorld:
                effect.EffectAnimation.state.SetAnimation(1, "animation2", false);
                effect.CurrentAnimationName = "animation2";
                break;

            case MapEffectsEnum.Light:
                effect.EffectAnimation.state.SetAnimation(1, "animation", false);
                effect.CurrentAnimationName = "animation";
                break;

            case MapEffectsEnum.Desert:
                effect.EffectAnimation.state.SetAnimation(1, "animation", false);
                effect.CurrentAnimationName = "animation";
                break;

            default:
                break;
        }
    }

    #region Momentum and Zoom Listeners

    /// <summary>
    /// Ignored during the intro tutorial, while the information or versus screen is open, or while
    /// a pinch is already running. The zoom-in target comes from a raycast at the pinch point, and
    /// the pinch starts as zooming out, ranging from the current zoom down to 1.
    /// </summary>
    private void VallarixGestureManager_OnPinchBegin(Vector2 midPos)
    {
        if (LT.CurrentTutorialStep <= TutorialSteps.Intro5 || WindowController.Instance.IsWindowOpened(WindowIdentifiers.InformationScreenCommon)
            || WindowController.Instance.IsWindowOpened(WindowIdentifiers.VersusScreen))
        {
            return;
        }

        if (!_isPinchEnded)
        {
            return;
        }

        _isPinchEnded = false;
        _isPinchBegin = true;

        _zoomMomentumQueue.Clear();

        RaycastHit hitInfo;
        // The ray starts one unit behind the touch point, travels 4 units forward and only hits
        // layer 11.
        if (Physics.Raycast(Camera.main.ScreenToWorldPoint(midPos) - Vector3.forward, Vector3.forward, out hitInfo, 4, 1 << 11))
        {
            Log.Warning(hitInfo.transform.name);
            // The negated local position times ZoomFactor places a MapContainer child at the
            // parent's origin once the scale reaches ZoomFactor.
            _pinchZoomInTarget = -ZoomFactor * hitInfo.transform.localPosition;
        }
        else
        {
            // With no hit, the touched point in this transform's space is used in the same way,
            // clamped to the bounds at full zoom.
            _pinchZoomInTarget = ClampInsideMap(-ZoomFactor * this.transform.InverseTransformPoint
                (Camera.main.ScreenToWorldPoint(midPos)), ZoomFactor);
        }

        _isZoomingIn = false;
        _pinchZoomOutTarget = Vector3.zero;
        _pinchStartZoomFactor = _zoomSoFar;
        _pinchZoomLerpFactor = _zoomSoFar - 1;

        _zoomChangePosition = MapContainer.localPosition;
    }

    /// <summary>
    /// A positive delta zooms in: the first one after zooming out re-anchors, with the range
    /// running up to ZoomFactor. Position moves by t = (zoom - start) / range; with start 1.5,
    /// ZoomFactor 3 and delta 45, zoom becomes 1.65 and t is 0.1. Zooming out interpolates from the
    /// out-target to the anchor by (zoom - 1) / range, so reaching zoom 1 returns to the
    /// out-target. Exceptions are swallowed.
    /// </summary>
    private void VallarixGestureManager_OnPinchMove(float delta)
    {
        if (!_isPinchBegin || _isPinchEnded || LT.InformationScreenController.gameObject.activeInHierarchy)
        {
            return;
        }

        try
        {
            if (delta > 0)
            {
                if (!_isZoomingIn)
                {
                    _isZoomingIn = true;
                    _pinchStartZoomFactor = _zoomSoFar;
                    _pinchZoomLerpFactor = ZoomFactor - _zoomSoFar;

                    _zoomChangePosition = MapContainer.localPosition;
                }

                // The range check comes after re-anchoring, so a pinch that starts at full zoom
                // does nothing.
                if (_pinchZoomLerpFactor <= 0.01f)
                {
                    return;
                }

                ZoomSoFar = ZoomSoFar + delta / 300f;
                if (float.IsNaN(MapContainer.localPosition.x) || float.IsNaN(MapContainer.localPosition.y))
                {
                    return;
                }

                MapContainer.localPosition = ClampInsideMap(Vector2.Lerp
                  (_zoomChangePosition, _pinchZoomInTarget, (_zoomSoFar - _pinchStartZoomFactor) / _pinchZoomLerpFactor));
            }
            else
            {
                if (_isZoomingIn)
                {
                    _isZoomingIn = false;
                    _pinchStartZoomFactor = _zoomSoFar;
                    _pinchZoomLerpFactor = _zoomSoFar - 1f;

                    _zoomChangePosition = MapContainer.localPosition;
                }

                if (_pinchZoomLerpFactor <= 0.01f)
                {
                    return;
                }

                ZoomSoFar = ZoomSoFar + delta / 300f;
                if (float.IsNaN(MapContainer.localPosition.x) || float.IsNaN(MapContainer.localPosition.y))
                {
                    return;
                }

                MapContainer.localPosition = ClampInsideMap(Vector2.Lerp
                    (_pinchZoomOutTarget, _zoomChangePosition, (_zoomSoFar - 1f) / _pinchZoomLerpFactor));
            }

            // Only applied moves are recorded, keeping the last five for momentum.
            _zoomMomentumQueue.Enqueue(delta);
            if (_zoomMomentumQueue.Count > 5)
            {
                _zoomMomentumQueue.Dequeue();
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Ends the pinch, then skips momentum when the scale is already at 3 or more while zooming in,
    /// or at 1 or less while zooming out.
    /// </summary>
    private void VallarixGestureManager_OnPinchEnd()
    {
        if (!_isPinchBegin || _isPinchEnded)
        {
            return;
        }

        _isPinchEnded = true;
        _isPinchBegin = false;

        if (_isZoomingIn)
        {
            if (MapContainer.localScale.x >= 3f)
            {
                return;
            }
        }
        else
        {
            if (MapContainer.localScale.x <= 1f)
            {
                return;
            }
        }

        StartCoroutine(ApplyZoomMomentum());
    }

    /// <summary>
    /// The sum is always divided by 5, so two samples of 30 give 12. Each frame the delta is lerped
    /// toward 0 by a step that grows by 0.05, compounding the decay (12, 12, 11.4, 10.26, ...) over
    /// 20 frames. The sign picks the same formulas PinchMove uses, with the anchors from the
    /// gesture. Early exits leave the flags as PinchEnd set them.
    /// </summary>
    private IEnumerator ApplyZoomMomentum()
    {
        if (_zoomMomentumQueue.Count == 0 || _pinchZoomLerpFactor <= 0.01f || _pinchZoomLerpFactor == 0)
        {
            yield break;
        }

        var delta = _zoomMomentumQueue.Aggregate((current, momentum) => current + momentum) / 5f;

        float i = 0f;

        while (i < 1f)
        {
            try
            {
                delta = Mathf.Lerp(delta, 0, i);
                if (delta > 0)
                {
                    ZoomSoFar = ZoomSoFar + delta / 300f;
                    if (float.IsNaN(MapContainer.localPosition.x) || float.IsNaN(MapContainer.localPosition.y))
                    {
                        yield break;
                    }
                    if (_pinchZoomLerpFactor != 0)
                    {
                        MapContainer.localPosition = ClampInsideMap(Vector2.Lerp
                         (_zoomChangePosition, _pinchZoomInTarget, (_zoomSoFar - _pinchStartZoomFactor) / _pinchZoomLerpFactor));
                    }
                }
                else
                {
                    ZoomSoFar = ZoomSoFar + delta / 300f;
                    if (float.IsNaN(MapContainer.localPosition.x) || float.IsNaN(MapContainer.localPosition.y))
                    {
                        yield break;
                    }
                    try
                    {
                        if (_pinchZoomLerpFactor != 0)
                        {
                            MapContainer.localPosition = ClampInsideMap(Vector2.Lerp
                            (_pinchZoomOutTarget, _zoomChangePosition, (_zoomSoFar - 1f) / _pinchZoomLerpFactor));
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch (Exception)
            {
                yield break;
            }

            yield return new WaitForEndOfFrame();
            i += 0.05f;
        }

        _isPinchEnded = true;
        _isPinchBegin = false;
    }

    /// <summary>
    /// A new drag discards the momentum samples from the previous one.
    /// </summary>
    private void VallarixGestureManager_OnDragBegin(Vector2 fingerPos, Vector2 startPos)
    {
        _momentumQueue.Clear();
    }

    /// <summary>
    /// Skipped in the intro tutorial and while the information screen is active; the scaled delta
    /// moves the map within bounds and is kept among the last five samples.
    /// </summary>
    private void VallarixGestureManager_OnDragMove(Vector2 fingerPos, Vector2 delta)
    {
        if (LT.CurrentTutorialStep <= TutorialSteps.Intro5 || LT.InformationScreenController.gameObject.activeInHierarchy)
        {
            return;
        }

        Vector2 normalizedDelta = delta * _screenSizeFactor;
        if (float.IsNaN(MapContainer.localPosition.x) || float.IsNaN(MapContainer.localPosition.y))
        {
            return;
        }

        MapContainer.localPosition = ClampInsideMap((Vector2)MapContainer.localPosition + normalizedDelta);
        _momentumQueue.Enqueue(normalizedDelta);
        if (_momentumQueue.Count > 5)
        {
            _momentumQueue.Dequeue();
        }
    }

    private void VallarixGestureManager_OnDragEnd(Vector2 fingerPos)
    {
        StartCoroutine(ApplyMomentum());
    }

    /// <summary>
    /// The summed deltas are divided by 5, then the map moves by momentum / 2.6 per frame as the
    /// momentum falls linearly to zero over 20 frames. Example: a sum of (50, 0) gives (10, 0), a
    /// first step of about 3.85, and smaller steps after.
    /// </summary>
    private IEnumerator ApplyMomentum()
    {
        if (_momentumQueue.Count == 0)
        {
            yield break;
        }

        Vector2 startingMomentum = _momentumQueue.Aggregate((current, momentum) => current + momentum) / 5f;

        if (float.IsNaN(MapContainer.localPosition.x) || float.IsNaN(MapContainer.localPosition.y))
        {
            yield break;
        }

        float i = 0f;
        while (i < 1f)
        {
            Vector2 currentMomentum = Vector2.Lerp(startingMomentum, Vector2.zero, i);
            MapContainer.localPosition = ClampInsideMap((Vector2)MapContainer.localPosition + currentMomentum / 2.6f);

            yield return new WaitForEndOfFrame();
            i += 0.05f;
        }
    }

    /// <summary>
    /// The allowed half-extent grows with zoom: at zoom 1 both offsets are 0, so the position
    /// becomes (0, 0). At ZoomFactor, x is held within ±220 times the display width over the window
    /// height, and y within ±350. At a 16:9 ratio full zoom allows x within about ±391, and halfway
    /// allows ±196. NaN or infinite offsets return zero.
    /// </summary>
    private Vector2 ClampInsideMap(Vector2 pos, float? zoom = null)
    {
        if (zoom == null)
        {
            zoom = _zoomSoFar;
        }

        var xOffset = Mathf.Lerp(0, (float)Screen.currentResolution.width / Screen.height * -220f, ((float)zoom - 1) / (ZoomFactor - 1));

        var yOffset = Mathf.Lerp(0, -350, ((float)zoom - 1) / (ZoomFactor - 1));

        if (float.IsNaN(xOffset) || float.IsNaN(yOffset) || float.IsInfinity(xOffset) || float.IsInfinity(yOffset))
        {
            return Vector2.zero;
        }

        pos.x = Mathf.Clamp(pos.x, xOffset, -xOffset);
        pos.y = Mathf.Clamp(pos.y, yOffset, -yOffset);

        return pos;
    }

    #endregion Momentum and Zoom Listeners

    #region Begin Stage Online or Offline

    /// <summary>
    /// Returns early while another request or the energy animation is running. The current energy
    /// is recorded as previous so the decrease animation has a start value. The completion handler
    /// is attached before the request, so a completion raised during the call is still handled.
    /// </summary>
    private void BeginStage()
    {
        if (_isInTransaction || LT.CommonUIController.EnergyPanelController.IsAnimationWorking)
            return;

        Log.Warning("Begin Stage Method");

        _isInTransaction = true;

        LT.CommonUIController.EnergyPanelController.PreviousEnergy = LT.UserData.Energy;

        Log.Write("BEFORE : " + LT.CommonUIController.EnergyPanelController.PreviousEnergy + " " + LT.UserData.Energy);
        // Needed For Rank Close
        LT.CommonUIController.RankPanel.gameObject.SetActive(false);

        LT.Game.BeginStageCompleted += BeginStageCompleted;
        LT.Game.BeginStage(SelectedStageDifficulty, SelectedStageId);
    }

    /// <summary>
    /// Detaches first. On success, when ad requirements pass, a loading screen and interstitial
    /// come first and AdSalesController_InterstitialShowed continues; otherwise it continues at
    /// once, and the transaction flag stays set until CompleteBeginStageOperations. On failure,
    /// automated mode ends, the flags are re-enabled and the transaction is released.
    /// </summary>
    private void BeginStageCompleted(bool isSuccessful, MapModes mapMode, int stageId)
    {
        Log.Warning("Begin Stage Completed IsSuccessful : " + isSuccessful + "" + "stageID" + stageId);
        LT.Game.BeginStageCompleted -= BeginStageCompleted;

        if (LT.CommonUIController == null)
        {
            LT.CommonUIController = LT.CommonUIController;
        }

        if (isSuccessful)
        {
            if (LT.AdSalesController.CheckAllRequirements(LegendaryLibrary.Models.General.AdSalesData.AdTypes.InterstitialMapStageBegun))
            {
                LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Loading, string.Empty, 0, 0, "InformationScreen_", true);
                LT.AdSalesController.InterstitialShowed += AdSalesController_InterstitialShowed;
                LT.AdSalesController.ShowAdvertisement(LegendaryLibrary.Models.General.AdSalesData.AdTypes.InterstitialMapStageBegun);
            }
            else
            {
                CompleteBeginStageOperations();
            }
        }
        else
        {
            if (IsAutomatedMap)
            {
                IsAutomatedMap = false;
                foreach (var waypoint in ClickableWaypoints.Values)
                {
                    waypoint.transform.FindChild("SpriteFlag").GetComponent<UIButtonScale>().enabled = true;
                }
            }

            _isInTransaction = false;

            var latestError = LT.Game.LatestError;
            // An empty error or lack of energy or crystal opens the insufficient-energy window
            // with the bar moved and its add button's collider off. The previous crystal and
            // energy are first set to the current values, so the bars do not animate. Other errors
            // reopen the rank panel and show the error screen.
            if (
                string.IsNullOrEmpty(latestError) ||
                latestError.Equals(ErrorCode.NotEnoughEnergy.ToString()) ||
                latestError.Equals(ErrorCode.NotEnoughCrystal.ToString()))
            {
                // With no user data, the transaction flag is already cleared but no window opens.
                if (LT.UserData == null)
                {
                    return;
                }

                LT.CommonUIController.PreviousCrystal = LT.UserData.Crystal;
                LT.CommonUIController.EnergyPanelController.PreviousEnergy = LT.UserData.Energy;
                LT.CommonUIController.EnergyPanelController.transform.localPosition = _notEnoughEnergyEnergyBarPos;

                LT.CommonUIController.EnergyPanelController.AddButton.GetComponent<Collider>().enabled = false;

                WindowController.Instance.OpenChildWindow(WindowIdentifiers.InformationScreenInsufficientEnergy, false, true, VisibleResourceBars.CurrencyEnergy);
            }
            else
            {
                LT.CommonUIController.RankPanel.gameObject.SetActive(true);
                LT.ShowErrorScreen();
            }
        }
    }

    /// <summary>
    /// Continues whether or not the interstitial succeeded.
    /// </summary>
    private void AdSalesController_InterstitialShowed(bool isSuccessful)
    {
        LT.AdSalesController.InterstitialShowed -= AdSalesController_InterstitialShowed;
        CompleteBeginStageOperations();
    }

    /// <summary>
    /// Closes the information screen and releases the transaction. An automated map then waits for
    /// the energy animation to finish. Online mode starts that animation, while offline mode closes
    /// the insufficient-energy window and continues in MapControllerBeginStage_WindowClosed.
    /// Gestures are removed while the map is the current window.
    /// </summary>
    private void CompleteBeginStageOperations()
    {
        LT.InformationScreenController.CloseInformationScreen(true);
        _isInTransaction = false;
        Log.Warning("Is Successful");
        if (IsAutomatedMap)
        {
            Log.Warning("Automated Map");
            EnergyPanelController.DecreaseEnergyAnimationFinished += OnDecreaseEnergyAnimationFinished;
        }

        if (LT.Game is OnlineMode)
        {
            LT.CommonUIController.EnergyPanelController.StartDecreaseEnergyAnimation();
        }
        else
        {
            // The handler detaches on the first window closed after this, whichever window that
            // is.
            WindowController.WindowClosed += MapControllerBeginStage_WindowClosed;
            WindowController.Instance.CloseChildWindow(WindowIdentifiers.InformationScreenInsufficientEnergy, VisibleResourceBars.Automatic, null);
        }

        if (LT.CurrentWindow == LegendaryTeamWindows.Map)
        {
            this.DeactivateListeners();
        }
    }

    /// <summary>
    /// Hides the back and close buttons. Online mode opens the game window directly; offline mode
    /// shows the loading panel, hides the resource bars and loads the stage packages before opening
    /// it.
    /// </summary>
    private void MapControllerBeginStage_WindowClosed(WindowData window)
    {
        WindowController.WindowClosed -= MapControllerBeginStage_WindowClosed;
        LT.MapController.BackButton.gameObject.SetActive(false);
        LT.CommonUIController.CloseButton.SetActive(false);

        if (LT.Game is OnlineMode)
        {
            LT.OpenWindow(LegendaryTeamWindows.Game);
        }
        else
        {
            LT.LoadingController.ShowLoadingPanel(LoadingScreenTypes.Small, false, true);
            WindowController.Instance.SetVisibleResourceBars(VisibleResourceBars.None);

            LT.AssetBundleController.AssetsAreLoaded += AssetBundleController_AssetsAreLoaded;
            // Subscribing before the load call means a synchronous completion is still handled.
            LT.AssetBundleController.LoadRequiredStagePackages(LT.Stages[LT.MapController.SelectedStageId]);
        }
    }

    /// <summary>
    /// Detaches, ends automated mode and re-enables the flags. In offline or eternal mode, it opens
    /// the game window at once if the energy panel reports the assets loaded; otherwise it shows
    /// the loading panel if none is open and waits for AssetsAreLoaded.
    /// </summary>
    private void OnDecreaseEnergyAnimationFinished()
    {
        EnergyPanelController.DecreaseEnergyAnimationFinished -= OnDecreaseEnergyAnimationFinished;
        IsAutomatedMap = false;

        foreach (var waypoint in ClickableWaypoints.Values)
        {
            waypoint.transform.FindChild("SpriteFlag").GetComponent<UIButtonScale>().enabled = true;
        }

        if (LT.Game.CurrentBattleMode == BattleModes.Offline || LT.Game.CurrentBattleMode == BattleModes.Eternal)
        {
            if (LT.CommonUIController.EnergyPanelController.IsAssetsLoaded)
            {
                LT.OpenWindow(LegendaryTeamWindows.Game);
            }
            else
            {
                if (!LT.LoadingController.IsLoadingPanelOpened)
                {
                    LT.LoadingController.ShowLoadingPanel(LoadingScreenTypes.Small, false, true);
                    WindowController.Instance.SetVisibleResourceBars(VisibleResourceBars.None);
                }

                LT.AssetBundleController.AssetsAreLoaded += AssetBundleController_AssetsAreLoaded;
            }
        }
    }

    /// <summary>
    /// Hides the loading panel and opens the game window after the stage assets load.
    /// </summary>
    void AssetBundleController_AssetsAreLoaded()
    {
        LT.AssetBundleController.AssetsAreLoaded -= AssetBundleController_AssetsAreLoaded;
        LT.LoadingController.HideLoadingPanel();
        LT.OpenWindow(LegendaryTeamWindows.Game);
    }

    /// <summary>
    /// Works like BeginStage but checks only the transaction flag, not the energy animation, and
    /// calls StartEternalFight with the stored id and difficulty.
    /// </summary>
    private void StartOfflineEternalFight()
    {
        if (_isInTransaction)
        {
            return;
        }

        _isInTransaction = true;

        LT.CommonUIController.EnergyPanelController.PreviousEnergy = LT.UserData.Energy;

        LT.Game.StartEternalFightCompleted += Game_StartEternalFightCompleted;
        LT.Game.StartEternalFight(_selectedStageDifficulty, _selectedStageId);
    }


    /// <summary>
    /// After success the transaction flag stays set; only OnEnable or DisableButtonTransaction
    /// clears it afterwards.
    /// </summary>
    private void Game_StartEternalFightCompleted(bool isSuccessful, MapModes mapModes, int mapId)
    {
        LT.Game.StartEternalFightCompleted -= Game_StartEternalFightCompleted;

        if (isSuccessful)
        {
            LT.CommonUIController.EnergyPanelController.StartDecreaseEnergyAnimation();

            if (LT.CurrentWindow == LegendaryTeamWindows.Map)
            {
                this.DeactivateListeners();
            }
        }
        else
        {
            var latestError = LT.Game.LatestError;

            // As in BeginStageCompleted, the transaction flag clears on failure and an empty
            // error is treated as insufficient energy.
            _isInTransaction = false;
            if (string.IsNullOrEmpty(latestError) || latestError.Equals(ErrorCode.NotEnoughEnergy.ToString()) || latestError.Equals(ErrorCode.NotEnoughCrystal.ToString()))
            {
                _isInTransaction = false;
                LT.CommonUIController.EnergyPanelController.transform.localPosition = _notEnoughEnergyEnergyBarPos;
                LT.CommonUIController.EnergyPanelController.AddButton.GetComponent<Collider>().enabled = false;
                WindowController.Instance.OpenChildWindow(WindowIdentifiers.InformationScreenInsufficientEnergy, false, true, VisibleResourceBars.CurrencyEnergy);
            }
            else
            {
                LT.ShowErrorScreen();
            }
        }
    }
    #endregion Begin Stage Online or Offline

    #region Join or Leave Online Arena

    /// <summary>
    /// An interstitial is shown first only when ad requirements pass and the player has more than
    /// two arena results, so 2 wins and 1 loss qualify; otherwise the request is sent directly.
    /// </summary>
    public void JoinArenaQueue()
    {
        if (_isInTransaction)
            return;

        _isInTransaction = true;

        if (LT.AdSalesController.CheckAllRequirements(LegendaryLibrary.Models.General.AdSalesData.AdTypes.InterstitialMapStageBegun)
            && LT.UserData.PvpData.WinCount + LT.UserData.PvpData.LossCount > 2)
        {
            LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Loading, string.Empty, 0, 0, "InformationScreen_", true);
            LT.AdSalesController.InterstitialShowed += AdSalesController_PvPInterstitialShowed;
            LT.AdSalesController.ShowAdvertisement(LegendaryLibrary.Models.General.AdSalesData.AdTypes.InterstitialMapStageBegun);
        }
        else
        {
            SendJoinArenaQueueRequestToServer();
        }
    }

    /// <summary>
    /// Runs whether or not the ad succeeded. If the common information screen is open, it closes
    /// the online information child window and sends the request from that callback; otherwise it
    /// sends at once.
    /// </summary>
    private void AdSalesController_PvPInterstitialShowed(bool isSuccessful)
    {
        LT.AdSalesController.InterstitialShowed -= AdSalesController_PvPInterstitialShowed;
        if (WindowController.Instance.IsWindowOpened(WindowIdentifiers.InformationScreenCommon))
        {
            WindowController.Instance.CloseChildWindow(WindowIdentifiers.InformationScreenOnline, VisibleResourceBars.Automatic, SendJoinArenaQueueRequestToServer);
        }
        else
        {
            SendJoinArenaQueueRequestToServer();
        }
    }

    /// <summary>
    /// Records energy for the later animation and casts LT.Game to OnlineMode, which must hold. The
    /// subscription is added without a prior removal, and the response handler removes it.
    /// </summary>
    private void SendJoinArenaQueueRequestToServer()
    {
        LT.CommonUIController.EnergyPanelController.PreviousEnergy = LT.UserData.Energy;
        ((OnlineMode)LT.Game).IsMatchBegun = false;

        PhotonGameClient.OperationResponseReceived += JoinArenaQueueResponse;
        PhotonGameClient.Instance.SendOperationRequest(OperationCode.JoinArenaQueue, null);
    }

    /// <summary>
    /// Ignores other operations. On success, server time values arrive as DateTime ticks and are
    /// copied into user data and LegendaryTeamUtils, and the mode becomes Online. The versus screen
    /// opens after the online information window closes when arena selection is open, and at once
    /// otherwise. The transaction is released whatever the outcome.
    /// </summary>
    private void JoinArenaQueueResponse(OperationCode operationCode, OperationResponse operationResponse, bool isSuccess)
    {
        if (operationCode != OperationCode.JoinArenaQueue)
        {
            return;
        }

        Log.Warning("JoinArenaQueueResponse with error code : " + (ErrorCode)operationResponse.ReturnCode);

        PhotonGameClient.OperationResponseReceived -= JoinArenaQueueResponse;

        if (isSuccess)
        {
            var lastEnergyCalculationTime = new DateTime((long)operationResponse[(byte)ParameterCode.LastEnergyCalculationTime]);
            var serverTimeStamp = new DateTime((long)operationResponse[(byte)ParameterCode.ServerTimeStamp]);
            LT.UserData.LastEnergyCalculationTime = lastEnergyCalculationTime;
            LegendaryTeamUtils.ServerTimeStamp = serverTimeStamp;
            LT.Game.CurrentBattleMode = BattleModes.Online;

            if (WindowController.Instance.IsWindowOpened(WindowIdentifiers.MapArenaSelection))
            {
                WindowController.Instance.CloseChildWindow(WindowIdentifiers.InformationScreenOnline, VisibleResourceBars.Automatic, this.JoinArenaQueueCompleted);
            }
            else
            {
                this.JoinArenaQueueCompleted();
            }
        }
        else
        {
            LT.Game.LatestError = ((ErrorCode)operationResponse.ReturnCode).ToString();

            // Lack of energy or crystal opens the insufficient-energy window; other errors open
            // the error screen.
            if (LT.Game.LatestError.Equals(ErrorCode.NotEnoughEnergy.ToString()) || LT.Game.LatestError.Equals(ErrorCode.NotEnoughCrystal.ToString()))
            {
                LT.CommonUIController.EnergyPanelController.transform.localPosition = _notEnoughEnergyEnergyBarPos;
                LT.CommonUIController.EnergyPanelController.AddButton.GetComponent<Collider>().enabled = false;
                WindowController.Instance.OpenChildWindow(WindowIdentifiers.InformationScreenInsufficientEnergy, false, true, VisibleResourceBars.CurrencyEnergy);
            }
            else
            {
                LT.ShowErrorScreen();
            }
        }

        _isInTransaction = false;
    }

    /// <summary>
    /// Resets the view to the start position at zoom 1.25 before opening the versus screen.
    /// </summary>
    private void JoinArenaQueueCompleted()
    {
        MapContainer.localPosition = _mapStartPosition;
        ZoomSoFar = 1.25f;

        LT.CommonUIController.VersusScreenController.OpenVersusScreen();
    }

    /// <summary>
    /// Returns early while another request or the energy animation runs; the response handler
    /// releases the flag.
    /// </summary>
    public void LeaveArenaQueue()
    {
        if (_isInTransaction || LT.CommonUIController.EnergyPanelController.IsAnimationWorking)
            return;

        _isInTransaction = true;

        PhotonGameClient.OperationResponseReceived += LeaveArenaQueueResponse;
        PhotonGameClient.Instance.SendOperationRequest(OperationCode.LeaveArenaQueue, null);
    }

    /// <summary>
    /// On success the mode returns to Offline, and the versus screen is closed first if open. In
    /// both outcomes the transaction is released and UseFakeScreenShot is set true.
    /// </summary>
    private void LeaveArenaQueueResponse(OperationCode operationCode, OperationResponse operationResponse, bool isSuccess)
    {
        if (operationCode != OperationCode.LeaveArenaQueue)
        {
            return;
        }

        Log.Warning("LeaveArenaQueueResponse with error code : " + (ErrorCode)operationResponse.ReturnCode);

        PhotonGameClient.OperationResponseReceived -= LeaveArenaQueueResponse;

        if (isSuccess)
        {
            LT.Game.CurrentBattleMode = BattleModes.Offline;
            if (WindowController.Instance.IsWindowOpened(WindowIdentifiers.VersusScreen))
            {
                LT.CommonUIController.VersusScreenController.CloseVersusScreen(VisibleResourceBars.Automatic, LeaveArenaQueueCompleted);
            }
            else
            {
                LeaveArenaQueueCompleted();
            }
        }
        else
        {
            LT.Game.LatestError = ((ErrorCode)operationResponse.ReturnCode).ToString();

            LT.ShowErrorScreen();
        }

        _isInTransaction = false;

        WindowController.Instance.UseFakeScreenShot = true;
    }

    /// <summary>
    /// Shows the rank panel again in online mode, then reopens arena selection.
    /// </summary>
    private void LeaveArenaQueueCompleted()
    {
        if (LT.Game is OnlineMode)
        {
            LT.CommonUIController.RankPanel.gameObject.SetActive(true);
        }

        WindowController.Instance.OpenChildWindow(WindowIdentifiers.MapArenaSelection, true, true, VisibleResourceBars.Current);
    }
    #endregion Join or Leave Online Arena
    
    /// <summary>
    /// Zoom is set first. At tutorial step WarningArena the map jumps to (36, 0); otherwise, for
    /// max mode Normal, Hard or Hidden, LastPlayedMapId 25 uses the first continent and other ids
    /// use id / 5. For example id 12 gives index 2, and ids 20 to 24 give 4. Other modes keep the
    /// current position, and none of these positions are clamped.
    /// </summary>
    public void ArrangeContinentZoomIn(float scaleFactor = 1.75f)
    {
        Debug.LogError("ArrangeContinentZoomIn");

        ZoomSoFar = scaleFactor;

        if (LT.CurrentTutorialStep == TutorialSteps.WarningArena)
        {
            Debug.LogError("ARENA UNLOCK");
            MapContainer.localPosition = new Vector3(36f, 0);
            return;
        }

        switch (LT.UserData.MaxAchievedMapMode)
        {
            case MapModes.Normal:
            case MapModes.Hard:
            case MapModes.Hidden:
                if (LT.UserData.LastPlayedMapId == 25)
                    this.MapContainer.localPosition = this._continentZoomLocationList[0];
                else
                {
                    MapTypes lastPlayedMapType = (MapTypes)(byte)(LT.UserData.LastPlayedMapId / 5);
                    this.MapContainer.localPosition = this._continentZoomLocationList[(int)lastPlayedMapType];
                }

                break;
        }
    }

    /// <summary>
    /// Lets other controllers release the transaction guard, such as after a successful eternal
    /// fight.
    /// </summary>
    public void DisableButtonTransaction()
    {
        _isInTransaction = false;
    }
}
