/*
 * Drives the world-map screen, which has five continents: it zooms in on one continent or out to
 * the whole map, follows drag and double-tap gestures, plays tap animations on map effects, and
 * starts stages. Drag and button navigation go through NavigateToContinent and ZoomOut, which move
 * MapContainer with LeanTween tweens; _isZoomAnimationInProgress and
 * _isNavigationAnimationInProgress block navigation that would overlap a running tween. A stage
 * starts in BeginStage or ContinueToNextBattle and goes on to LT.Game.BeginStage, then
 * BeginStageCompleted, an optional interstitial ad, CompleteBeginStageOperations, and then an
 * energy animation or asset loading before the Game window opens. _isInTransaction blocks a second
 * stage or Eternal start until a window closes, a failure occurs or DisableButtonTransaction runs.
 * OnEnable subscribes the window and gesture handlers and OnDisable removes them, so the handlers
 * act only while the map is active.
 */
using System;
using Assets.Dranolio.PanLog;
using System.Collections.Generic;
using Assets.Scripts.GUI.GoblinsSpoils;
using Assets.Scripts.GUI.Window;
using System.Diagnostics;
using System.Linq;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Photon.Operations;
using UnityEngine;
using LegendaryLibrary.Models.General.AdSalesData;
using LegendaryLibrary.Models.General.MapData;

namespace Assets.Scripts.GUI.Map
{
    public class MapController : MonoBehaviour
    {
        #region Inspector Variables

        /// <summary>
        /// All zoom and navigation act on this transform: CurrentZoom writes its uniform
        /// localScale, and each continent's TargetPosition is written to its localPosition.
        /// </summary>
        public Transform MapContainer;

        /// <summary>
        /// Hidden during the tutorial steps from PressGoblin to SelectStage and while a child
        /// window opened over the map; the window handlers below restore it.
        /// </summary>
        public Transform BackButton;

        public Transform MapFriendsItem;

        public ScrollView_Common MapBottomScroll;

        /// <summary>
        /// Activated when ZoomOut finishes and deactivated when an animated NavigateToContinent
        /// finishes, so its continent buttons only take clicks on the zoomed-out map.
        /// </summary>
        public Transform ContinentColliders;

        public Button_Map_DirectToContinent[] ContinentColliderButtons;


        public DifficultySelectionController DifficultySelectionController;
        public GoblinsSpoilController GoblinsSpoilController;

        public Button_Map_ContinueFight ContinueFightButton;

        public Button_Map_StartSurvivalFromScrollMenu SurvivalButton;

        public Button_MapDifficultySelection DifficultySelectionButton;

        /// <summary>
        /// Must carry both a Button_Map_ZoomOut, which the double-tap handler reads, and a
        /// LegendaryTeamButton, whose IsActive ZoomInOutOperations sets; either GetComponent call
        /// fails on null without it.
        /// </summary>
        public GameObject ZoomOutButtonGameObject;

        /// <summary>
        /// Shown and hidden together with ContinueFightButton in ArrangeMapButtonStatus.
        /// </summary>
        public UISprite SpriteBottomRightBg;

        public UISprite SpriteBottomLeftBg;

        public MapFriendsScrollView MapFriendsScrollView;

        public UIGrid ButtonContainer;

        /// <summary>
        /// ZoomInOutOperations enables or disables the Collider of every entry in this list
        /// together, so these effects only react to taps when zoomed in on a reachable continent.
        /// </summary>
        public List<MapEffects> MapEffectList;

        /// <summary>
        /// ContinentRewardPanel and ContinentTitlePanel are both active only while zoomed in; see
        /// ZoomInOutOperations.
        /// </summary>
        public GameObject ContinentRewardPanel;

        public GameObject ContinentTitlePanel;

        public UIWidget ContinentRewardPanelWidget;

        public GameObject GoblinSpoilButton;

        public int ForcedStageId;

        /// <summary>
        /// Awake replaces both map textures with downloaded ones when the asset bundle has them;
        /// otherwise the textures assigned in the Inspector stay.
        /// </summary>
        public UITexture RightMapTexture;
        public UITexture LeftMapTexture;
        #endregion

        #region Variables

        public PanLog Log = new PanLog("MapController", DebugLevels.Error);

        public Dictionary<int, Button_Map_Waypoint> Waypoints = new Dictionary<int, Button_Map_Waypoint>();

        /// <summary>
        /// ZoomInOutOperations sets each value's ClickArea BoxCollider to the zoom state. The
        /// UIButtonScale on each "ClickArea" child is turned back on when an automated map run ends
        /// or fails.
        /// </summary>
        public Dictionary<int, Button_Map_ClickableWaypoint> ClickableWaypoints = new Dictionary<int, Button_Map_ClickableWaypoint>();

        /// <summary>
        /// Set to true only when ZoomOut ends, and back to false in OnEnable and when an animated
        /// NavigateToContinent ends; while true, drags and double taps are ignored.
        /// </summary>
        public bool IsZoomedOut = false;

        /// <summary>
        /// When set, OnEnable skips its ZoomInOutOperations(true) call; DisableListeners below has
        /// the same effect.
        /// </summary>
        [HideInInspector]
        public bool FightAgain = false;

        [HideInInspector]
        public bool DisableListeners = false;

        private bool _disableWayPoints;

        [HideInInspector]
        public bool DisableWaypoints
        {
            get { return _disableWayPoints; }
            set { _disableWayPoints = value; }
        }

        [HideInInspector]
        public bool DisableMapEffects;

        /// <summary>
        /// When true, drag moves, drag ends and double taps are ignored, and ZoomInOutOperations
        /// leaves the zoom-out button's IsActive as it is.
        /// </summary>
        [HideInInspector]
        public bool DisableMapNavigate;

        /// <summary>
        /// Raised with the new id on every assignment to SelectedStageId25, even when the value is
        /// the same.
        /// </summary>
        public Action<int> SelectedStageIdSetted;

        public Action<MapModes> SelectedStageDifficultySetted;

        private int _selectedStageId25;

        /// <summary>
        /// Each assignment notifies SelectedStageIdSetted first and then, in Eternal battle mode,
        /// opens the EternalStatus child window so the player can go on to choose a difficulty
        /// there.
        /// </summary>
        public int SelectedStageId25
        {
            get
            {
                return _selectedStageId25;
            }
            set
            {
                _selectedStageId25 = value;
                if (SelectedStageIdSetted != null)
                {
                    SelectedStageIdSetted(SelectedStageId25);
                }

                if (LT.Game.CurrentBattleMode == BattleModes.Eternal)
                {
                    WindowController.Instance.OpenChildWindow(WindowIdentifiers.EternalStatus, false, visibleResourceBars: VisibleResourceBars.Current);
                }
            }
        }

        private MapModes _selectedStageDifficulty;

        /// <summary>
        /// Reading and writing this property both have effects; assigning it in Eternal mode is
        /// what starts an Eternal fight.
        /// </summary>
        public MapModes SelectedStageDifficulty
        {
            get
            {
                // Lazy default: while the field is None, the PlayerPrefs key
                // "selectedDifficultyId" (0 when absent) decides between MapModes.First and the
                // last played mode. The result is cached, so PlayerPrefs is read again only once
                // the field is None again.
                if (_selectedStageDifficulty == MapModes.None)
                {
                    if ((SelectDifficultyProperties)PlayerPrefs.GetInt("selectedDifficultyId", 0) == SelectDifficultyProperties.First)
                    {
                        _selectedStageDifficulty = MapModes.First;
                    }
                    else
                    {
                        _selectedStageDifficulty = LT.UserData.LastPlayedMapMode;
                    }
                }

                return _selectedStageDifficulty;
            }
            set
            {
                // The setter persists the mode to UserData when it exists, notifies listeners, and
                // then either starts the Eternal fight or closes the EternalStatus window,
                // depending on the current battle mode.
                _selectedStageDifficulty = value;

                if (LT.UserData != null)
                {
                    LT.UserData.LastPlayedMapMode = _selectedStageDifficulty;
                }

                if (SelectedStageDifficultySetted != null)
                {
                    SelectedStageDifficultySetted(_selectedStageDifficulty);
                }

                if (LT.Game.CurrentBattleMode == BattleModes.Eternal)
                {
                    // StartOfflineEternalFight returns at once if a transaction is already
                    // running, so a repeated assignment does not start a second fight.
                    StartOfflineEternalFight();
                }
                else
                {
                    WindowController.Instance.CloseChildWindow(WindowIdentifiers.EternalStatus);
                }
            }
        }

        /// <summary>
        /// When true at CompleteBeginStageOperations, the end of the energy animation is awaited
        /// through OnDecreaseEnergyAnimationFinished. It is cleared, with the waypoint
        /// UIButtonScale components re-enabled, on that event or when the stage start fails.
        /// </summary>
        public bool IsAutomatedMap
        {
            get;
            set;
        }

        /// <summary>
        /// Cleared when a stage start fails.
        /// </summary>
        public bool IsContinueFight
        {
            get;
            set;
        }

        private float _currentZoom;
        /// <summary>
        /// Every write rescales MapContainer uniformly, and the tweens drive the zoom through this
        /// setter; a value of 2.2 gives a localScale of (2.2, 2.2, 2.2).
        /// </summary>
        private float CurrentZoom
        {
            get
            {
                return _currentZoom;
            }
            set
            {
                _currentZoom = value;
                MapContainer.localScale = Vector3.one * _currentZoom;
            }
        }

        private LegendaryTeam _lt;
        /// <summary>
        /// Caches LegendaryTeam.Instance on first read. Code that uses _lt directly depends on this
        /// getter having run earlier.
        /// </summary>
        public LegendaryTeam LT
        {
            get
            {
                return _lt ?? (_lt = LegendaryTeam.Instance);
            }
        }

        /// <summary>
        /// Written only by NavigateToContinent, and set there as soon as navigation starts, before
        /// any tween ends.
        /// </summary>
        private MapTypes _currentContinent;

        public MapTypes CurrentContinent
        {
            get { return _currentContinent; }
        }
        #endregion

        #region Variables2

        /// <summary>
        /// Built lazily by RegisterMapEffect and grouped by effect kind; entries are appended, so
        /// the same effect registered twice appears twice.
        /// </summary>
        public Dictionary<MapEffectsEnum, List<MapEffects>> MapEfffectsDictionary;

        /// <summary>
        /// Set when a window opens over the map and cleared on the next closing, so the back button
        /// is hidden once and restored once per open/close pair.
        /// </summary>
        private bool _alreadyDisabledListeners;

        /// <summary>
        /// While the insufficient-energy window is open, the energy bar sits at this offset;
        /// closing that window moves it back to zero.
        /// </summary>
        private readonly Vector2 _notEnoughEnergyEnergyBarPos = new Vector2(-188, 0);

        /// <summary>
        /// The energy bar's position before OnEnable moves it to zero; OnDisable puts it back.
        /// </summary>
        private Vector2 _energyBarPos;

        /// <summary>
        /// Flag sprite offsets and sizes per difficulty, with one variant for a normal waypoint and
        /// one for a boss stage. Only First, Heroic and Hard have entries, so an indexer lookup
        /// with any other mode throws KeyNotFoundException.
        /// </summary>
        public Dictionary<MapModes, FlagSpriteDimensionProperties> FlagSpriteDimensionPropertiesDictionary = new Dictionary<MapModes, FlagSpriteDimensionProperties>()
            {
                {MapModes.First, new FlagSpriteDimensionProperties()
                    {
                        NormalPosition = new Vector2(0.27f, 23),
                        AtBossPosition = new Vector2( 1f, 32.69f),
                        NormalSize = new Vector2(25, 46),
                        AtBossSize = new Vector2(20, 34)
                    }   
                },

                {MapModes.Heroic, new FlagSpriteDimensionProperties()
                    {
                        NormalPosition = new Vector2(-0.94f, 23),
                        AtBossPosition =new Vector2( 0f, 32),
                        NormalSize = new Vector2(32, 45),
                        AtBossSize = new Vector2(28, 40)
                    }   
                },

                {MapModes.Hard, new FlagSpriteDimensionProperties()
                    {
                        NormalPosition = new Vector2(-1.1f, 22),
                        AtBossPosition = new Vector2(0f, 32f),
                        NormalSize = new Vector2(34, 43),
                        AtBossSize = new Vector2(28, 40)
                    }   
                }
            };

        /// <summary>
        /// Filled in Awake with entries One to Five. Every navigation and drag lookup indexes it
        /// directly, so a continent value outside that range throws.
        /// </summary>
        private Dictionary<MapTypes, ContinentZoomProperties> _continentZoomPropertiesList;

        /// <summary>
        /// The zoomed-out view places MapContainer at local (-4.3, 0, 0) at a scale of 1.
        /// </summary>
        private readonly Vector3 _zoomOutTargetPosition = Vector3.left * 4.3f;
        private float _zoomOutTargetZoom = 1;

        /// <summary>
        /// True only while the move tween of an animated NavigateToContinent runs; it blocks
        /// SwitchBetweenContinents.
        /// </summary>
        private bool _isNavigationAnimationInProgress;
        /// <summary>
        /// Set only by ZoomOut and cleared when the zoom-out finishes. It blocks navigation,
        /// zooming again and starting drags.
        /// </summary>
        private bool _isZoomAnimationInProgress;

        /// <summary>
        /// Guards BeginStage, ContinueToNextBattle and StartOfflineEternalFight against running
        /// twice. It is cleared by OnEnable, by the LevelSelection window closing, by the
        /// energy-failure paths, by closing EternalStatus outside a transaction, and by
        /// DisableButtonTransaction.
        /// </summary>
        private bool _isInTransaction;

        /// <summary>
        /// The stage requested last, kept so MapControllerBeginStage_WindowClosed can load the
        /// asset packages of LT.Stages at this id.
        /// </summary>
        private int _beginningStageId;

        private bool _isDragging;
        private Vector2 _dragStartPosition;

        /// <summary>
        /// Chosen once per drag, on the first move, and reset to null when the drag ends; null
        /// means no direction has been decided yet.
        /// </summary>
        private MapTypes? _targetContinent;

        public enum ContinentSwitchDirection : int
        {
            Next,
            Previous
        }

        public enum MapZoomTypes : byte
        {
            ZoomIn,
            ZoomOut
        }

        /// <summary>
        /// Static, so listeners can subscribe without a reference to the controller;
        /// FireMapZoomBeginning and FireMapZoomCompleted raise these events only when they have
        /// subscribers.
        /// </summary>
        public static event Action<MapZoomTypes> MapZoomBeginning;

        public static event Action<MapZoomTypes> MapZoomCompleted;

        /// <summary>
        /// TargetPosition is the localPosition MapContainer takes for a continent, and ZoomFactor
        /// is its uniform scale there.
        /// </summary>
        private struct ContinentZoomProperties
        {
            public Vector2 TargetPosition;
            public float ZoomFactor;
        }

        public struct FlagSpriteDimensionProperties
        {
            public Vector2 NormalPosition;
            public Vector2 AtBossPosition;

            public Vector2 NormalSize;
            public Vector2 AtBossSize;
        }
        #endregion

        #region Unity Methods

        /// <summary>
        /// Builds the continent zoom table before OnEnable needs it for the first navigation, then
        /// swaps in downloaded map textures.
        /// </summary>
        private void Awake()
        {
            _continentZoomPropertiesList = new Dictionary<MapTypes, ContinentZoomProperties>()
                {
                    {MapTypes.One, new ContinentZoomProperties()
                        {
                            ZoomFactor = 2.2f,
                            TargetPosition = new Vector2(690f, 240f),
                        }
                    },
                    {MapTypes.Two, new ContinentZoomProperties()
                        {
                            ZoomFactor = 2,
                            TargetPosition = new Vector2(627f, -250f),
                        }
                    },
                    {MapTypes.Three, new ContinentZoomProperties()
                        {
                            ZoomFactor = 2.3f,
                            TargetPosition = new Vector2(187f, -467f),
                        }
                    },
                    {MapTypes.Four, new ContinentZoomProperties()
                        {
                            ZoomFactor = 1.9f,
                            TargetPosition = new Vector2(-530f, -320f),
                        }
                    },
                    {MapTypes.Five, new ContinentZoomProperties()
                        {
                            ZoomFactor = 2.2f,
                            TargetPosition = new Vector2(-574f,180),
                        }
                    }
                };
            // string.Format with no arguments returns the key unchanged. The stored object is cast
            // to Texture, so an entry of another type throws InvalidCastException.
            if (LT.PanAssetBundle.DownloadedTextures.ContainsKey(string.Format("mapRight")))
            {
                RightMapTexture.mainTexture = (Texture)LT.PanAssetBundle.DownloadedTextures[string.Format("mapRight")];
            }
            if (LT.PanAssetBundle.DownloadedTextures.ContainsKey(string.Format("mapLeft")))
            {
                LeftMapTexture.mainTexture = (Texture)LT.PanAssetBundle.DownloadedTextures[string.Format("mapLeft")];
            }
        }


        #endregion

        #region OnEnable

        /// <summary>
        /// The order of steps matters: the saved energy bar position must be read before it is
        /// zeroed, and the battle mode must be Offline before SelectedStageDifficulty is assigned.
        /// </summary>
        private void OnEnable()
        {
            WindowController.WindowOpening += MapController_WindowOpening;

            WindowController.WindowClosing += MapController_WindowClosing;

            // Makes this object NGUI's fall-through receiver, so touches that hit no collider are
            // sent to the map.
            UICamera.fallThrough = gameObject;

            ArrangeMapButtonStatus();

            IsZoomedOut = false;
            // _lt is used directly here; the LT getter inside ArrangeMapButtonStatus, and in
            // Awake, has already filled it.
            _lt.GuildController.GuildMainWindowController.GuildProfileWindow.GetOrInitializeGuildProfile(true, forceToGet: true);
            LT.CommonUIController.CurrencyPanel.SetActive(false);
            // The energy panel is visible only in OnlineMode. Its position is saved on the next
            // line before it is zeroed, so OnDisable can restore it.
            LT.CommonUIController.EnergyPanelController.gameObject.SetActive(LT.Game is OnlineMode);
            _energyBarPos = LT.CommonUIController.EnergyPanelController.transform.localPosition;
            LT.CommonUIController.EnergyPanelController.gameObject.transform.localPosition = Vector2.zero;

            // Buying more energy becomes possible only after the tutorial passes
            // FirstEnemyFirstSkill.
            if (LT.CurrentTutorialStep > TutorialSteps.FirstEnemyFirstSkill)
            {
                LT.CommonUIController.ButtonEnergyAddMore.EnableAddEnergyButton();
            }
            else
            {
                LT.CommonUIController.ButtonEnergyAddMore.DisableAddEnergyButton();
            }


            if (LT.CurrentTutorialStep > TutorialSteps.Goblin && !DisableListeners && !FightAgain)
            {
                ZoomInOutOperations(true);
            }

            // The back button stays hidden through the tutorial steps from PressGoblin to
            // SelectStage inclusive.
            if (LT.CurrentTutorialStep >= TutorialSteps.PressGoblin && LT.CurrentTutorialStep <= TutorialSteps.SelectStage)
            {
                BackButton.gameObject.SetActive(false);
            }
            else
            {
                BackButton.gameObject.SetActive(true);
            }

            // Resetting to Offline first means the difficulty assignment below closes
            // EternalStatus instead of starting an Eternal fight.
            LT.Game.CurrentBattleMode = BattleModes.Offline;
            _isInTransaction = false;

            // Uses the last played map while its id does not exceed the stage id of the highest
            // achievement, and the highest achieved id otherwise. If GetStageId gave 30, a last
            // played id of 12 is kept and a last played id of 40 is replaced.
            int mapId = LT.UserData.LastPlayedMapId <= LT.StageTaskController.GetStageId(LT.UserData.MaxAchievedMapMode, LT.UserData.MaxAchievedMapId) ? LT.UserData.LastPlayedMapId : LT.UserData.MaxAchievedMapId;

            // The id is reduced modulo MapMaximumNumberOfMaps before it is mapped to a continent;
            // a remainder of 7 gives floor(7/5)+1 = 2, continent Two.
            MapTypes mapType = GetContinentOfStageId(mapId % LT.GameServerConstants.MapMaximumNumberOfMaps);

            // A remainder of 0 navigates to continent One.
            NavigateToContinent(mapId % LT.GameServerConstants.MapMaximumNumberOfMaps == 0 ? MapTypes.One : mapType);

            // Writes the stored mode back through the setter, which also persists it and notifies
            // SelectedStageDifficultySetted listeners.
            LT.MapController.SelectedStageDifficulty = LT.UserData.LastPlayedMapMode;

            RegisterNavigationEventHandlers();
        }

        #endregion

        #region OnDisable

        private void OnDisable()
        {
            WindowController.WindowOpening -= MapController_WindowOpening;

            WindowController.WindowClosing -= MapController_WindowClosing;

            UnregisterNavigationEventHandlers();

            LT.CommonUIController.EnergyPanelController.gameObject.SetActive(false);
            LT.CommonUIController.EnergyPanelController.transform.localPosition = _energyBarPos;
        }

        #endregion

        #region Map Navigation and Zoom

        /// <summary>
        /// The same four handlers are removed in UnregisterNavigationEventHandlers; each call must
        /// stay paired with the other so a handler is never subscribed twice.
        /// </summary>
        private void RegisterNavigationEventHandlers()
        {
            VallarixGestureManager.OnDragBegin += VallarixGestureManager_OnDragBegin;
            VallarixGestureManager.OnDragMove += VallarixGestureManager_OnDragMove;
            VallarixGestureManager.OnDragEnd += VallarixGestureManager_OnDragEnd;
            VallarixGestureManager.OnDoubleTap += VallarixGestureManager_OnDoubleTap;
        }

        private void UnregisterNavigationEventHandlers()
        {
            VallarixGestureManager.OnDragBegin -= VallarixGestureManager_OnDragBegin;
            VallarixGestureManager.OnDragMove -= VallarixGestureManager_OnDragMove;
            VallarixGestureManager.OnDragEnd -= VallarixGestureManager_OnDragEnd;
            VallarixGestureManager.OnDoubleTap -= VallarixGestureManager_OnDoubleTap;
        }

        /// <summary>
        /// Zooms out on a double tap only while the zoom-out button is active, navigation is
        /// allowed and the map is zoomed in.
        /// </summary>
        private void VallarixGestureManager_OnDoubleTap(Vector2 fingerPos)
        {
            if (!ZoomOutButtonGameObject.GetComponent<Button_Map_ZoomOut>().IsActive || DisableMapNavigate || IsZoomedOut)
            {
                return;
            }

            ZoomOut(true);
        }

        /// <summary>
        /// Starts a drag only when zoomed in, with no zoom-out running and no drag already active.
        /// DisableMapNavigate is not checked here, but the move and end handlers check it.
        /// </summary>
        private void VallarixGestureManager_OnDragBegin(Vector2 fingerPos, Vector2 startPos)
        {
            if (IsZoomedOut || _isZoomAnimationInProgress || _isDragging)
            {
                return;
            }

            _isDragging = true;
            _dragStartPosition = startPos;
        }

        /// <summary>
        /// Follows a drag by blending zoom and position between the current continent and the
        /// drag's target continent, without changing CurrentContinent until the drag ends.
        /// </summary>
        private void VallarixGestureManager_OnDragMove(Vector2 fingerPos, Vector2 delta)
        {
            if (DisableMapNavigate || IsZoomedOut || _isZoomAnimationInProgress || !_isDragging)
            {
                return;
            }

            Vector2 moveVector = fingerPos - _dragStartPosition;

            // The target is decided only once. If the first move is within 10 units of the start,
            // the target stays the current continent for the whole drag, and the map does not move
            // even when the finger later travels far.
            if (!_targetContinent.HasValue)
            {
                if (moveVector.magnitude > 10)
                {
                    _targetContinent = GetTargetContinent(GetSwipeDirection(moveVector));
                }
                else
                {
                    _targetContinent = CurrentContinent;
                }
            }

            float zoomAndPositionLerpFactor;

            if (_targetContinent == CurrentContinent)
            {
                zoomAndPositionLerpFactor = 0;
            }
            else
            {
                // Vector2.Scale multiplies component by component. For One to Two the shift is
                // (-63, -490), about 494 long, with direction about (-0.13, -0.99). A drag of (0,
                // -400) scales to about (0, 397), which is about 99 after the 0.25 factor, so the
                // factor is about 0.2.
                Vector2 shiftVector = _continentZoomPropertiesList[_targetContinent.Value].TargetPosition - _continentZoomPropertiesList[CurrentContinent].TargetPosition;

                Vector2 projection = Vector2.Scale(moveVector, shiftVector.normalized);
                projection *= .25f;

                zoomAndPositionLerpFactor = Mathf.Clamp(projection.magnitude / shiftVector.magnitude, 0, 1);
            }

            // With the factor of 0.2 from One to Two, the zoom becomes 2.2 + (2 - 2.2) * 0.2 =
            // 2.16, and the position is 20% of the way to Two's target.
            CurrentZoom = Mathf.Lerp(_continentZoomPropertiesList[CurrentContinent].ZoomFactor, _continentZoomPropertiesList[_targetContinent.Value].ZoomFactor, zoomAndPositionLerpFactor);

            MapContainer.localPosition =
                Vector2.Lerp(_continentZoomPropertiesList[CurrentContinent].TargetPosition,
                    _continentZoomPropertiesList[_targetContinent.Value].TargetPosition,
                    zoomAndPositionLerpFactor);
        }

        /// <summary>
        /// Completes a drag by animating to the chosen continent and resetting the drag state for
        /// the next gesture.
        /// </summary>
        private void VallarixGestureManager_OnDragEnd(Vector2 fingerPos)
        {
            if (DisableMapNavigate || IsZoomedOut || _isZoomAnimationInProgress || !_isDragging)
            {
                return;
            }

            bool shouldArrangeChestStatus = true;
            // No target means no move event arrived, so the map snaps back to the current
            // continent. A target equal to the current continent skips re-arranging the chest
            // status.
            if (!_targetContinent.HasValue)
            {
                _targetContinent = CurrentContinent;
            }
            else if (_targetContinent == CurrentContinent)
            {
                shouldArrangeChestStatus = false;
            }

            NavigateToContinent(_targetContinent.Value, true, shouldArrangeChestStatus);

            _targetContinent = null;
            _isDragging = false;
        }

        /// <summary>
        /// Reduces a movement to its dominant axis; on equal magnitudes the vertical axis wins. A
        /// move of (30, -50) becomes (0, -1) and so Down.
        /// </summary>
        private SwipeDirection GetSwipeDirection(Vector2 deltaMove)
        {
            SwipeDirection swipeDirection = SwipeDirection.Up;

            if (Mathf.Abs(deltaMove.x) > Mathf.Abs(deltaMove.y))
            {
                // Unity's Mathf.Sign returns 1 for 0, so a zero vector becomes (0, 1) and gives
                // Up. After this step only one axis is non-zero, so at most one of the checks
                // below sets a direction.
                deltaMove = Vector2.right * Mathf.Sign(deltaMove.x);
            }
            else
            {
                deltaMove = Vector2.up * Mathf.Sign(deltaMove.y);
            }

            if (deltaMove.x != 0)
            {
                if (deltaMove.x > 0)
                {
                    swipeDirection = SwipeDirection.Right;
                }
                else
                {
                    swipeDirection = SwipeDirection.Left;
                }
            }

            if (deltaMove.y != 0)
            {
                if (deltaMove.y > 0)
                {
                    swipeDirection = SwipeDirection.Up;
                }
                else
                {
                    swipeDirection = SwipeDirection.Down;
                }
            }
            return swipeDirection;
        }

        /// <summary>
        /// Continent adjacency for swipes: the continents form the ring One, Two, Three, Four, Five
        /// and back to One. A direction not listed for the current continent keeps the current one.
        /// </summary>
        private MapTypes GetTargetContinent(SwipeDirection direction)
        {
            MapTypes targetContinent = CurrentContinent;

            switch (CurrentContinent)
            {
                case MapTypes.One:
                    switch (direction)
                    {
                        case SwipeDirection.Down:
                            targetContinent = MapTypes.Two;
                            break;
                        case SwipeDirection.Left:
                            targetContinent = MapTypes.Five;
                            break;
                    }
                    break;
                case MapTypes.Two:
                    switch (direction)
                    {
                        case SwipeDirection.Left:
                        case SwipeDirection.Down:
                            targetContinent = MapTypes.Three;
                            break;
                        case SwipeDirection.Up:
                            targetContinent = MapTypes.One;
                            break;
                    }
                    break;
                case MapTypes.Three:
                    switch (direction)
                    {
                        case SwipeDirection.Right:
                        case SwipeDirection.Up:
                            targetContinent = MapTypes.Two;
                            break;
                        case SwipeDirection.Left:
                            targetContinent = MapTypes.Four;
                            break;
                    }
                    break;
                case MapTypes.Four:
                    switch (direction)
                    {
                        case SwipeDirection.Right:
                            targetContinent = MapTypes.Three;
                            break;
                        case SwipeDirection.Up:
                            targetContinent = MapTypes.Five;
                            break;
                    }
                    break;
                case MapTypes.Five:
                    switch (direction)
                    {
                        case SwipeDirection.Down:
                            targetContinent = MapTypes.Four;
                            break;
                        case SwipeDirection.Right:
                            targetContinent = MapTypes.One;
                            break;
                    }
                    break;
            }

            return targetContinent;
        }



        #endregion

        /// <summary>
        /// Groups an effect by its MapEffectsEnum and creates the dictionary and the list for that
        /// kind on first use.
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
        /// Replays an effect's tap animation: full alpha and Reset first, then a one-shot animation
        /// on track 1, with its name also stored in CurrentAnimationName.
        /// </summary>
        public void MapEffectPressed(MapEffects effect)
        {

            effect.EffectAnimation.alpha = 1f;
            effect.EffectAnimation.Reset();

            switch (effect.MapEffectsEnum)
            {
                case MapEffectsEnum.Light:
                case MapEffectsEnum.Desert:
                    effect.EffectAnimation.state.SetAnimation(1, "animation", false);
                    effect.CurrentAnimationName = "animation";
                    break;
                case MapEffectsEnum.Cloud:
                    effect.EffectAnimation.state.SetAnimation(1, "animation", false);
                    effect.CurrentAnimationName = "animation";
                    // A cloud tap also replays the first registered Light effect, through a
                    // recursive call that takes the Light branch.
                    if (MapEfffectsDictionary.ContainsKey(MapEffectsEnum.Light))
                    {
                        MapEffectPressed(MapEfffectsDictionary[MapEffectsEnum.Light][0]);
                    }
                    break;
                case MapEffectsEnum.Flower:
                    // A closed flower plays "animation2" and an open one plays "animation3".
                    // IsFlowerOpen is not changed here.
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
            }

        }

        #region WindowControllerOperations

        /// <summary>
        /// Restores the back button only on the first closing after an opening. It stays hidden
        /// during the PressGoblin to SelectStage tutorial steps or while the tutorial is marking.
        /// </summary>
        private void MapController_WindowClosing(WindowData window)
        {
            if (_alreadyDisabledListeners)
            {
                _alreadyDisabledListeners = false;

                if ((LT.CurrentTutorialStep >= TutorialSteps.PressGoblin && LT.CurrentTutorialStep <= TutorialSteps.SelectStage) || (LT.TutorialController != null && LT.TutorialController.IsMarking))
                {
                    BackButton.gameObject.SetActive(false);
                }
                else
                {
                    BackButton.gameObject.SetActive(true);
                }
            }

            // Survival's difficulty window closed with no fight begun gives the map its stages back.
            if (window.WindowIdentifier == WindowIdentifiers.EternalStatus && !_isInTransaction)
                LT.Game.CurrentBattleMode = BattleModes.Offline;

            // Puts the energy bar back at zero, where OnEnable placed it, after the
            // insufficient-energy window moved it, and shows the close button outside the tutorial
            // range.
            if (window.WindowIdentifier == WindowIdentifiers.InformationScreenInsufficientEnergy)
            {
                LT.CommonUIController.EnergyPanelController.transform.localPosition = Vector3.zero;

                if (LT.CurrentTutorialStep < TutorialSteps.PressGoblin || LT.CurrentTutorialStep > TutorialSteps.SelectStage)
                {
                    LT.CommonUIController.CloseButton.gameObject.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Hides the back button once per opening cycle; the close button is shown for every
        /// opening except during the PressGoblin and Goblin steps.
        /// </summary>
        private void MapController_WindowOpening(WindowData window)
        {
            if (!_alreadyDisabledListeners)
            {
                _alreadyDisabledListeners = true;
                BackButton.gameObject.SetActive(false);
            }

            if (LT.CurrentTutorialStep != TutorialSteps.PressGoblin && LT.CurrentTutorialStep != TutorialSteps.Goblin)
            {
                LT.CommonUIController.CloseButton.SetActive(true);
            }
        }

        #endregion

        /// <summary>
        /// Shows the continue-fight button once the tutorial reaches FirstEnemyFirstSkill, except
        /// at FirstScreenShotQuestionPopUp while MaxAchievedMapId is below 1.
        /// </summary>
        private void ArrangeMapButtonStatus()
        {
            if (LT.CurrentTutorialStep >= TutorialSteps.FirstEnemyFirstSkill && (LT.CurrentTutorialStep != TutorialSteps.FirstScreenShotQuestionPopUp || LT.UserData.MaxAchievedMapId >= 1))
            {
                ContinueFightButton.gameObject.SetActive(true);
                SpriteBottomRightBg.gameObject.SetActive(true);
                // The collider is re-enabled here because CompleteBeginStageOperations disables it
                // after a successful start.
                ContinueFightButton.gameObject.GetComponent<BoxCollider>().enabled = true;
            }
            else
            {
                ContinueFightButton.gameObject.SetActive(false);
                SpriteBottomRightBg.gameObject.SetActive(false);
            }

        }

        #region Begin Stage

        /// <summary>
        /// Starts the selected stage. Both the busy check and the running energy animation cause an
        /// early return, before any handler is subscribed.
        /// </summary>
        public void BeginStage()
        {
            if (_isInTransaction || LT.CommonUIController.EnergyPanelController.IsAnimationWorking)
            {
                return;
            }
            Log.Warning("Begin Stage Method");

            // The transaction ends when the LevelSelection window closes; see
            // WindowController_WindowClosed.
            WindowController.WindowClosed += WindowController_WindowClosed;


            _isInTransaction = true;
            LT.CommonUIController.EnergyPanelController.PreviousEnergy = LT.UserData.Energy;
            // Subscribed before LT.Game.BeginStage is called, so a completion raised during that
            // call is still received.
            LT.Game.BeginStageCompleted += BeginStageCompleted;

            _beginningStageId = SelectedStageId25;
            LT.Game.BeginStage(SelectedStageDifficulty, SelectedStageId25);
        }

        /// <summary>
        /// Ignores every window except LevelSelection, and unsubscribes itself after clearing the
        /// transaction flag.
        /// </summary>
        private void WindowController_WindowClosed(WindowData windowData)
        {
            if (windowData.WindowIdentifier != WindowIdentifiers.LevelSelection)
            {
                return;
            }

            WindowController.WindowClosed -= WindowController_WindowClosed;

            _isInTransaction = false;
        }

        /// <summary>
        /// Starts the highest achieved stage and mode without using the selection. Unlike
        /// BeginStage, it does not subscribe the LevelSelection close handler.
        /// </summary>
        public void ContinueToNextBattle()
        {
            if (_isInTransaction || LT.CommonUIController.EnergyPanelController.IsAnimationWorking)
            {
                return;
            }
            Log.Warning("Begin Stage Method");
            _isInTransaction = true;
            LT.CommonUIController.EnergyPanelController.PreviousEnergy = LT.UserData.Energy;
            LT.Game.BeginStageCompleted += BeginStageCompleted;

            int stageId;
            MapModes selectedStageDifficulty;
            // Once stage 25 on Hard is achieved, the last played stage and mode are replayed
            // instead; for example, a maximum of 10 on Heroic starts stage 10 on Heroic.
            if ((LegendaryTeam.Instance.UserData.MaxAchievedMapId == 25) && LegendaryTeam.Instance.UserData.MaxAchievedMapMode == MapModes.Hard)
            {
                stageId = LegendaryTeam.Instance.UserData.LastPlayedMapId;
                selectedStageDifficulty = LegendaryTeam.Instance.UserData.LastPlayedMapMode;
            }
            else
            {
                stageId = LegendaryTeam.Instance.UserData.MaxAchievedMapId;
                selectedStageDifficulty = LegendaryTeam.Instance.UserData.MaxAchievedMapMode;
            }

            _beginningStageId = stageId;
            LT.Game.BeginStage(selectedStageDifficulty, stageId);
        }

        /// <summary>
        /// Handles the result of either stage request. Unsubscribing first means each request gets
        /// exactly one callback.
        /// </summary>
        public void BeginStageCompleted(bool isSuccessful, MapModes mapMode, int stageId)
        {
            Log.Warning("Begin Stage Completed IsSuccessful : " + isSuccessful + "stageID" + stageId);

            LT.Game.BeginStageCompleted -= BeginStageCompleted;

            if (isSuccessful)
            {

                // When an interstitial may be shown, a loading screen covers the ad and the start
                // continues in AdSalesController_InterstitialShowed, whatever the ad's result.
                if (LT.AdSalesController.CheckAllRequirements(AdTypes.Interstitial_Map))
                {
                    LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Loading);
                    LT.AdSalesController.InterstitialShowed += AdSalesController_InterstitialShowed;
                    LT.AdSalesController.ShowAdvertisement(AdTypes.Interstitial_Map);
                }
                else
                {
                    CompleteBeginStageOperations();
                }

            }
            else
            {
                // A failed automated run gives back the tap scaling on the waypoints that the
                // automation turned off.
                if (IsAutomatedMap)
                {
                    IsAutomatedMap = false;

                    foreach (Button_Map_ClickableWaypoint item in ClickableWaypoints.Values)
                    {
                        item.transform.FindChild("ClickArea").GetComponent<UIButtonScale>().enabled = true;
                    }
                }

                IsContinueFight = false;
                string error = LT.Game.LatestError;
                // An empty error is treated like insufficient or unrestored energy, and the
                // insufficient-energy window opens. Only this branch clears _isInTransaction; the
                // error-screen branch leaves it set.
                if (string.IsNullOrEmpty(error) || error.Equals(ErrorCode.InsufficientEnergy.ToString()) || error.Equals(ErrorCode.NotRestoredEnergy.ToString()))
                {
                    if (LT.UserData == null)
                    {
                        return;
                    }

                    LT.CommonUIController.PreviousCrystal = LT.UserData.Crystal;
                    LT.CommonUIController.EnergyPanelController.PreviousEnergy = LT.UserData.Energy;

                    LT.CommonUIController.EnergyPanelController.transform.localPosition = _notEnoughEnergyEnergyBarPos;
                    WindowController.Instance.OpenChildWindow(WindowIdentifiers.InformationScreenInsufficientEnergy, visibleResourceBars: VisibleResourceBars.CurrencyEnergy);
                    _isInTransaction = false;

                    // Stops, by name, the coroutine "CalculatePassedTime" started on
                    // StageTaskController.
                    LT.StageTaskController.StopCoroutine("CalculatePassedTime");
                }
                else
                {
                    LT.ShowErrorScreen();
                }
            }
        }

        /// <summary>
        /// Runs once per ad; it unsubscribes before continuing, so a later interstitial does not
        /// start a stage again.
        /// </summary>
        private void AdSalesController_InterstitialShowed(bool isSuccessful)
        {
            LT.AdSalesController.InterstitialShowed -= AdSalesController_InterstitialShowed;
            CompleteBeginStageOperations();
        }

        /// <summary>
        /// Closes the loading screen, which was opened only for the ad path, and disables the
        /// continue-fight collider so the button cannot start a second stage.
        /// </summary>
        private void CompleteBeginStageOperations()
        {
            LT.InformationScreenController.CloseInformationScreen();
            Log.Warning("Is Successful");
            ContinueFightButton.gameObject.GetComponent<BoxCollider>().enabled = false;
            if (IsAutomatedMap)
            {
                Log.Warning("Automated Map");
                EnergyPanelController.DecreaseEnergyAnimationFinished += OnDecreaseEnergyAnimationFinished;
            }

            // Online mode waits for the energy animation. Other modes close the Eternal status
            // window first and continue in MapControllerBeginStage_WindowClosed, at once when it
            // is not open.
            if (LT.Game is OnlineMode)
            {
                LT.CommonUIController.EnergyPanelController.StartDecreaseEnergyAnimation();
            }
            else if (!WindowController.Instance.IsWindowOpened(WindowIdentifiers.EternalStatus))
            {
                MapControllerBeginStage_WindowClosed(null);
            }
            else
            {
                WindowController.WindowClosed += MapControllerBeginStage_WindowClosed;
                WindowController.Instance.CloseChildWindow(WindowIdentifiers.EternalStatus);
            }
        }

        /// <summary>
        /// Also called directly with null, so the window argument is never read. It is not filtered
        /// by identifier: any WindowClosed event after subscription continues the start. Removing a
        /// handler that was never added does nothing.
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
                // Offline and Eternal starts load the stage's asset packages first;
                // AssetBundleController_AssetsAreLoaded opens the Game window afterwards.
                LT.AssetBundleController.LoadRequiredStagePackages(LT.Stages[_beginningStageId]);
            }
        }


        /// <summary>
        /// Runs once after the energy decrease of an automated map. It re-enables the waypoint tap
        /// scaling, then opens the Game window at once or after the assets finish loading.
        /// </summary>
        private void OnDecreaseEnergyAnimationFinished()
        {
            EnergyPanelController.DecreaseEnergyAnimationFinished -= OnDecreaseEnergyAnimationFinished;

            IsAutomatedMap = false;

            foreach (Button_Map_ClickableWaypoint item in ClickableWaypoints.Values)
            {
                item.transform.FindChild("ClickArea").GetComponent<UIButtonScale>().enabled = true;
            }

            if (LT.Game.CurrentBattleMode == BattleModes.Offline || LT.Game.CurrentBattleMode == BattleModes.Eternal)
            {
                if (LT.CommonUIController.EnergyPanelController.IsAssetsLoaded)
                {
                    LT.OpenWindow(LegendaryTeamWindows.Game);
                }
                else
                {
                    // The loading panel is shown only if not already open, but the asset-loaded
                    // handler is subscribed in either case.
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
        /// Ends the stage start: removes itself, hides the loading panel and opens the Game window.
        /// </summary>
        private void AssetBundleController_AssetsAreLoaded()
        {
            LT.AssetBundleController.AssetsAreLoaded -= AssetBundleController_AssetsAreLoaded;
            LT.LoadingController.HideLoadingPanel();
            LT.OpenWindow(LegendaryTeamWindows.Game);
        }

        #endregion

        #region Eternal Fight

        /// <summary>
        /// Requests an Eternal fight with the current backing fields for difficulty and stage id.
        /// It is called from the SelectedStageDifficulty setter in Eternal mode.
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
            LT.Game.StartEternalFight(_selectedStageDifficulty, _selectedStageId25);
        }

        private void Game_StartEternalFightCompleted(bool isSuccessful, MapModes mapModes, int mapId)
        {
            LT.Game.StartEternalFightCompleted -= Game_StartEternalFightCompleted;

            if (isSuccessful)
            {
                // On success _isInTransaction stays set; only the energy animation is started
                // here.
                LT.CommonUIController.EnergyPanelController.StartDecreaseEnergyAnimation();
            }
            else
            {
                string error = LT.Game.LatestError;
                // As in BeginStageCompleted, an empty error is treated as insufficient energy, and
                // the transaction flag clears on any failure.
                _isInTransaction = false;
                if (string.IsNullOrEmpty(error) || error.Equals(ErrorCode.InsufficientEnergy.ToString()) || error.Equals(ErrorCode.NotRestoredEnergy.ToString()))
                {
                    LT.CommonUIController.EnergyPanelController.transform.localPosition = _notEnoughEnergyEnergyBarPos;
                    WindowController.Instance.OpenChildWindow(WindowIdentifiers.InformationScreenInsufficientEnergy, visibleResourceBars: VisibleResourceBars.CurrencyEnergy);
                }
                else
                {
                    LT.ShowErrorScreen();
                }
            }
        }

        #endregion Eternal Fight

        /// <summary>
        /// Makes targetContinent current at once and zooms onto it. Ignored while a zoom-out tween
        /// runs.
        /// </summary>
        public void NavigateToContinent(MapTypes targetContinent, bool isAnimated = false, bool shouldArrangeChestStatus = true)
        {
            if (_isZoomAnimationInProgress)
            {
                return;
            }

            _currentContinent = targetContinent;
            FireMapZoomBeginning(MapZoomTypes.ZoomIn);
            if (isAnimated)
            {
                // Chest status is arranged after 0.1 s. When shouldArrangeChestStatus is false, as
                // after a drag that stays on its continent, this is skipped.
                LT.DoAfterGivenTime(0.1f,
                    () =>
                    {
                        if (shouldArrangeChestStatus)
                        {
                            LT.ContinentRewardController.ArrangeContinentChestStatus(targetContinent);
                        }
                    });
                _isNavigationAnimationInProgress = true;

                // Both tweens take 0.5 s with the same easing. The move clears
                // _isNavigationAnimationInProgress and the zoom marks the map zoomed in.
                LeanTween.moveLocal(MapContainer.gameObject, _continentZoomPropertiesList[targetContinent].TargetPosition,
                    .5f)
                    .setEase(LeanTweenType.easeInOutCubic)
                    .setOnComplete(() => _isNavigationAnimationInProgress = false);

                LeanTween.value(gameObject, (value) =>
                {
                    CurrentZoom = value;
                }, CurrentZoom, _continentZoomPropertiesList[targetContinent].ZoomFactor, .5f)
                    .setEase(LeanTweenType.easeInOutCubic)
                    .setOnComplete(() =>
                    {
                        IsZoomedOut = false;
                        ContinentColliders.gameObject.SetActive(false);
                        FireMapZoomCompleted(MapZoomTypes.ZoomIn);
                    });
            }
            else
            {
                // The instant path also enables or disables the chests by continent availability,
                // then jumps straight to the target zoom and position.
                LT.ContinentRewardController.EnableDisableChests(LT.ContinentRewardController.IsContinentAvaliableForPlayer(targetContinent));
                LT.ContinentRewardController.ArrangeContinentChestStatus(targetContinent);
                CurrentZoom = _continentZoomPropertiesList[targetContinent].ZoomFactor;
                MapContainer.localPosition = _continentZoomPropertiesList[targetContinent].TargetPosition;
                FireMapZoomCompleted(MapZoomTypes.ZoomIn);
            }

            // Runs right away in both paths, so the panels and colliders switch to zoomed-in
            // before an animated tween has finished.
            ZoomInOutOperations(true);
        }

        /// <summary>
        /// Goes to the continent holding stageId, five stages per continent; see
        /// GetContinentOfStageId.
        /// </summary>
        public void NavigateToStageContinent(int stageId, bool isAnimated = false)
        {
            if (_isZoomAnimationInProgress)
            {
                return;
            }
            NavigateToContinent(GetContinentOfStageId(stageId), isAnimated);
        }

        /// <summary>
        /// Shows the whole map. _isZoomAnimationInProgress blocks gestures and navigation until the
        /// zoom finishes.
        /// </summary>
        public void ZoomOut(bool isAnimated = false)
        {
            if (_isZoomAnimationInProgress)
            {
                return;
            }

            _isZoomAnimationInProgress = true;
            FireMapZoomBeginning(MapZoomTypes.ZoomOut);
            if (isAnimated)
            {
                // The move takes 0.45 s and the zoom 0.5 s, so the zoom's completion, which sets
                // IsZoomedOut and activates ContinentColliders, comes last.
                LeanTween.moveLocal(MapContainer.gameObject, _zoomOutTargetPosition, .45f)
                    .setEase(LeanTweenType.easeInOutCubic);

                LeanTween.value(gameObject, (value) =>
                {
                    CurrentZoom = value;
                }, CurrentZoom, _zoomOutTargetZoom, .5f)
                    .setEase(LeanTweenType.easeInOutCubic)
                    .setOnComplete(() =>
                    {
                        _isZoomAnimationInProgress = false;
                        IsZoomedOut = true;
                        ContinentColliders.gameObject.SetActive(true);
                        FireMapZoomCompleted(MapZoomTypes.ZoomOut);
                    });
            }
            else
            {
                // The instant path sets the zoom, position and zoomed-out state at once.
                CurrentZoom = _zoomOutTargetZoom;
                _isZoomAnimationInProgress = false;
                MapContainer.localPosition = _zoomOutTargetPosition;
                IsZoomedOut = true;
                ContinentColliders.gameObject.SetActive(true);

                FireMapZoomCompleted(MapZoomTypes.ZoomOut);
            }

            // Turns off the zoomed-in panels and colliders at once, before an animated zoom-out
            // finishes.
            ZoomInOutOperations(false);
        }

        /// <summary>
        /// Treats continents as the numbers 1 to 5 in ring order: 5 gives 6 % 5 = 1, and 4 gives 5
        /// % 5 = 0, which is mapped to 5.
        /// </summary>
        public MapTypes GetNextContinent(MapTypes currentContinent)
        {
            int nextContinentIndex = ((int)currentContinent + 1) % 5;
            int nextContinent;
            if (nextContinentIndex == 0)
            {
                nextContinent = 5;
            }
            else
            {
                nextContinent = nextContinentIndex;
            }

            return (MapTypes)nextContinent;
        }

        /// <summary>
        /// For 1, (1 - 1) % 5 = 0, which is mapped to 5; for 3 the result is 2.
        /// </summary>
        public MapTypes GetPreviousContinent(MapTypes currentContinent)
        {
            int previousContinentIndex = ((int)currentContinent - 1) % 5;
            int previousContinent;
            if (previousContinentIndex == 0)
            {
                previousContinent = 5;
            }
            else
            {
                previousContinent = previousContinentIndex;
            }
            return (MapTypes)previousContinent;
        }

        /// <summary>
        /// Switches the map's interactive parts between the zoomed-in and zoomed-out states.
        /// </summary>
        public void ZoomInOutOperations(bool isZoomedIn)
        {
            ContinentRewardPanel.SetActive(isZoomedIn);
            ContinentTitlePanel.SetActive(isZoomedIn);

            if (!DisableMapNavigate)
            {
                ZoomOutButtonGameObject.GetComponent<LegendaryTeamButton>().IsActive = isZoomedIn;
            }

            MapTypes maxReachedMapContinent = GetMaximumReachedContinent();
            // Effect colliders also stay off on a continent beyond the highest reached while the
            // best mode is still First. With MaxAchievedMapId 7, the highest continent is Two, so
            // viewing Four disables them.
            if (!isZoomedIn || ((CurrentContinent > maxReachedMapContinent) && LT.UserData.MaxAchievedMapMode == MapModes.First))
            {
                foreach (MapEffects effect in MapEffectList)
                {
                    effect.Collider.enabled = false;
                }
            }
            else
            {
                foreach (MapEffects effect in MapEffectList)
                {
                    effect.Collider.enabled = true;
                }
            }

            foreach (Button_Map_ClickableWaypoint item in ClickableWaypoints.Values)
            {
                item.ClickArea.GetComponent<BoxCollider>().enabled = isZoomedIn;
            }
        }

        /// <summary>
        /// Steps around the ring of continents with an animated move. Ignored while any navigation
        /// or zoom tween runs.
        /// </summary>
        public void SwitchBetweenContinents(ContinentSwitchDirection direction)
        {
            if (_isNavigationAnimationInProgress || _isZoomAnimationInProgress)
            {
                return;
            }

            MapTypes targetContinent = MapTypes.One;

            switch (direction)
            {
                case ContinentSwitchDirection.Next:
                    // Next: (5 + 1) % 5 = 1 wraps Five to One, and (4 + 1) % 5 = 0 is mapped to 5.
                    int targetContinentId = ((int)_currentContinent + 1) % 5;

                    if (targetContinentId == 0)
                    {
                        targetContinentId = 5;
                    }
                    targetContinent = (MapTypes)(byte)targetContinentId;
                    break;

                case ContinentSwitchDirection.Previous:
                    // Adding 5 keeps the operand positive: from One, (1 - 1 + 5) % 5 = 0, which is
                    // mapped to 5.
                    int targetContinentId2 = ((int)_currentContinent - 1 + 5) % 5;

                    if (targetContinentId2 == 0)
                    {
                        targetContinentId2 = 5;
                    }
                    targetContinent = (MapTypes)(byte)targetContinentId2;
                    break;
            }

            NavigateToContinent(targetContinent, true);
        }

        /// <summary>
        /// Five stages per continent: ids 0 to 4 give 1, ids 5 to 9 give 2, and id 24 gives 5. Ids
        /// from 25 upward give values past Five.
        /// </summary>
        public MapTypes GetContinentOfStageId(int stageId)
        {
            return (MapTypes)(byte)(Mathf.FloorToInt(stageId / 5f) + 1);
        }

        private void FireMapZoomBeginning(MapZoomTypes zoomType)
        {
            if (MapZoomBeginning != null)
            {
                MapZoomBeginning(zoomType);
            }
        }

        private void FireMapZoomCompleted(MapZoomTypes zoomType)
        {
            if (MapZoomCompleted != null)
            {
                MapZoomCompleted(zoomType);
            }
        }

        /// <summary>
        /// Lets other code end the transaction so another stage or Eternal start can begin.
        /// </summary>
        public void DisableButtonTransaction()
        {
            _isInTransaction = false;
        }

        /// <summary>
        /// Based on MaxAchievedMapId only, without regard to MaxAchievedMapMode.
        /// </summary>
        public MapTypes GetMaximumReachedContinent()
        {
            return GetContinentOfStageId(LT.UserData.MaxAchievedMapId);
        }


        /// <summary>
        /// Every clickable waypoint needs a MapFacebookFriends component in its children;
        /// GetComponentInChildren returns null otherwise, and the call fails.
        /// </summary>
        public void InitiliazeMapFriends()
        {
            foreach (Button_Map_ClickableWaypoint item in ClickableWaypoints.Values)
            {
                MapFacebookFriends facebookItem = item.GetComponentInChildren<MapFacebookFriends>();
                facebookItem.InitializeVariables();
            }
        }
    }
}
