/*
 * Manages a stack of modal child windows. Registered WindowData entries are looked up by
 * identifier, pushed onto _activeChildWindows when opened and removed when closed, and the topmost
 * entry is treated as the current window. Opening and closing each start a PanAnimation scale
 * tween, and the shared AnimationCompleted handler finishes the work by invoking the stored
 * callback and raising the static Opened or Closed event. Before each open, the close button and
 * resource bar states are snapshotted at the current stack depth, and a close restores the
 * snapshot for the depth left behind. Camera culling layers and an optional blurred screenshot
 * behind the windows are updated on every open and close.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

namespace Assets.Scripts.GUI.Window
{
    /// <summary>
    /// Visibility flags captured for one stack depth by GetResourceBarVisibilitySnapshot and
    /// restored by ApplyResourceBarVisibilitySnapshot; the snapshot fills ResourcePanel, Energy,
    /// Currency and Spin from each object's activeSelf.
    /// </summary>
    public class ResourceBarVisibility
    {
        public bool ResourcePanel;
        public bool Energy;
        public bool Currency;
        public bool Rank;
        public bool Spin;
        public bool CloseButton;
    }

    public class WindowController : MonoBehaviour
    {
        #region Fields

        public const float WindowOpenTime = 0.4f;
        public const float WindowCloseTime = 0.3f;
        /// <summary>
        /// Both scales are 0.8, so an opening window grows from 80% to full size and a closing one
        /// shrinks back to 80% before it is deactivated and reset to scale one.
        /// </summary>
        public readonly Vector3 WindowOpenScale = Vector3.one * 0.8f;
        public readonly Vector3 WindowCloseScale = Vector3.one * 0.8f;
        public WindowData[] WindowsData;
        public Camera MainCamera;
        public Camera ChildWindowCamera;
        public Transform FakeBackgroundSprite;
        public Transform BackgroundBlockerSprite;
        public bool UseFakeScreenShot;
        public Dictionary<WindowIdentifiers, LegendaryTeamButton> AllowedWindowsButtons;
        [HideInInspector]
        public List<WindowIdentifiers> AllowedWindowList;
        public Transform CloseButtonTransform;

        /// <summary>
        /// Close button activeSelf recorded per stack depth: the entry at index n is the state just
        /// before a window was opened while n windows were already active.
        /// </summary>
        private List<bool> _closeButtonVisibilityHistory;
        public Transform ResourcePanel;
        public Transform ResourceBarEnergyTransform;
        public Transform ResourceBarCurrencyTransform;
        public Transform ResourceBarSpinTransform;
        public VisibleResourceBars CurrentVisibleResourceBars;
        private List<ResourceBarVisibility> _resourceBarVisibilityHistory;

        private PanAnimation _panAnimation;
        private Dictionary<WindowIdentifiers, WindowData> _windows;
        /// <summary>
        /// Open windows in order of opening; Peek gives the current window, and closing by
        /// identifier passes any open identifier to Remove.
        /// </summary>
        private AlmostStack<WindowIdentifiers> _activeChildWindows;

        private Action _actionToInvokeAfterOpen;
        private Action _actionToInvokeAfterClose;
        /// <summary>
        /// Arguments held across the asynchronous close-all-then-open path; only one pending
        /// request is kept, so a second such call before AllWindowsClosed fires overwrites the
        /// first.
        /// </summary>
        private WindowIdentifiers _targetWindowIdentifier;
        /// <summary>
        /// Identify the window whose open or close tween WindowPanAnimationCompleted will accept;
        /// reset to None once that completion is handled.
        /// </summary>
        private WindowIdentifiers _targetWindowIdentifierForOpenAnimate;
        private WindowIdentifiers _targetWindowIdentifierForCloseAnimate;
        private bool _showCloseButton;
        private VisibleResourceBars _visibleResourceBars;
        /// <summary>
        /// Bars argument replayed on each pass of the CloseAllChildWindows loop.
        /// </summary>
        private VisibleResourceBars _visibleResourceBarsForAllWindowsClosing;

        /// <summary>
        /// Layer indices passed to the cameras' culling helpers; the child levels 1 to 3 are chosen
        /// from WindowData.ChildLevel in SetCullingMask.
        /// </summary>
        private int _layerDefault;
        private int _layerFakeScreenshot;
        private int _layerChildLevel0;
        private int _layerChildLevel1;
        private int _layerChildLevel2;
        private int _layerChildLevel3;

        /// <summary>
        /// One blurred background per stack depth, four slots: slot n holds the image captured when
        /// the window at depth n+1 was opened.
        /// </summary>
        private Texture2D[] _fakeScreenshots;

        #endregion

        #region Events

        /// <summary>
        /// Static events, so subscribers are shared by every controller instance and stay attached
        /// until they unsubscribe.
        /// </summary>
        public static event Action<WindowData> WindowOpening;
        public static event Action<WindowData> WindowOpened;
        public static event Action<WindowData> WindowClosing;
        public static event Action<WindowData> WindowClosed;
        public static event Action AllWindowsClosed;
        public static event Action CloseButtonClicked;

        #endregion

        #region UnityMehods

        /// <summary>
        /// Creates the collections and registers every WindowData before anything can open a
        /// window; RegisterWindow throws if two entries share an identifier. Subscribes to
        /// PanAnimation's static completion event, which drives the end of every open and close.
        /// </summary>
        public void Awake()
        {
            _windows = new Dictionary<WindowIdentifiers, WindowData>();
            _activeChildWindows = new AlmostStack<WindowIdentifiers>();
            _fakeScreenshots = new Texture2D[4];
            _resourceBarVisibilityHistory = new List<ResourceBarVisibility>();
            _closeButtonVisibilityHistory = new List<bool>();
            _targetWindowIdentifierForCloseAnimate = WindowIdentifiers.None;
            _targetWindowIdentifierForOpenAnimate = WindowIdentifiers.None;

            foreach (WindowData windowData in WindowsData)
            {
                RegisterWindow(windowData);
            }

            _layerDefault = 0;
            _layerFakeScreenshot = 19;
            _layerChildLevel0 = 20;
            _layerChildLevel1 = 21;
            _layerChildLevel2 = 22;
            _layerChildLevel3 = 23;
            PanAnimation.AnimationCompleted += WindowPanAnimationCompleted;
        }

        /// <summary>
        /// The highest ChildLevel among open windows picks which of layers 1 to 3 ChildWindowCamera
        /// renders, e.g. open windows with levels 1 and 2 give 2, so only the level-2 layer is
        /// shown. Level 4 hides all three, and 0 (no windows) or anything above 4 leaves them as
        /// they were. The level-0 layer goes to the child camera when showChildLevel0 is true and
        /// to the main camera otherwise.
        /// </summary>
        private void SetCullingMask(bool showChildLevel0 = true)
        {
            int highestLevel = 0;
            foreach (WindowIdentifiers windowIdentifier in _activeChildWindows)
            {
                highestLevel = Math.Max(_windows[windowIdentifier].ChildLevel, highestLevel);
            }

            if (showChildLevel0)
            {
                MainCamera.LayerCullingHide(_layerChildLevel0);
                ChildWindowCamera.LayerCullingShow(_layerChildLevel0);
            }
            else
            {
                MainCamera.LayerCullingShow(_layerChildLevel0);
                ChildWindowCamera.LayerCullingHide(_layerChildLevel0);
            }

            if (highestLevel == 1)
            {
                ChildWindowCamera.LayerCullingHide(_layerChildLevel2);
                ChildWindowCamera.LayerCullingHide(_layerChildLevel3);
                ChildWindowCamera.LayerCullingShow(_layerChildLevel1);
            }

            if (highestLevel == 2)
            {
                ChildWindowCamera.LayerCullingHide(_layerChildLevel1);
                ChildWindowCamera.LayerCullingHide(_layerChildLevel3);
                ChildWindowCamera.LayerCullingShow(_layerChildLevel2);
            }

            if (highestLevel == 3)
            {
                ChildWindowCamera.LayerCullingHide(_layerChildLevel1);
                ChildWindowCamera.LayerCullingHide(_layerChildLevel2);
                ChildWindowCamera.LayerCullingShow(_layerChildLevel3);
            }

            if (highestLevel == 4)
            {
                ChildWindowCamera.LayerCullingHide(_layerChildLevel1);
                ChildWindowCamera.LayerCullingHide(_layerChildLevel2);
                ChildWindowCamera.LayerCullingHide(_layerChildLevel3);
            }

            // After the next fixed update the child camera is disabled and re-enabled, the same
            // toggle RefreshChildWindowCamera does immediately.
            LegendaryTeam.Instance.DoAfterFixedUpdate(() =>
            {
                ChildWindowCamera.enabled = false;
                ChildWindowCamera.enabled = true;
            });
        }

        /// <summary>
        /// Current and Automatic keep the bars as they are; every other handled value picks a fixed
        /// combination.
        /// </summary>
        public void SetVisibleResourceBars(VisibleResourceBars visibleResourceBars)
        {
            CurrentVisibleResourceBars = visibleResourceBars;
            bool spinVisibility = false;
            bool energyVisibility = false;
            bool currencyVisibility = false;

            // The current state must be read before the reset below clears it; activeInHierarchy
            // also counts inactive ancestors as hidden.
            if (visibleResourceBars == VisibleResourceBars.Current ||
                visibleResourceBars == VisibleResourceBars.Automatic)
            {
                spinVisibility = ResourceBarSpinTransform.gameObject.activeInHierarchy;
                energyVisibility = ResourceBarEnergyTransform.gameObject.activeInHierarchy;
                currencyVisibility = ResourceBarCurrencyTransform.gameObject.activeInHierarchy;
            }

            // Every bar starts hidden, so any value missing from the switch leaves all three off.
            ResourceBarSpinTransform.gameObject.SetActive(false);
            ResourceBarEnergyTransform.gameObject.SetActive(false);
            ResourceBarCurrencyTransform.gameObject.SetActive(false);

            switch (visibleResourceBars)
            {
                case VisibleResourceBars.Currency:
                    ResourceBarSpinTransform.gameObject.SetActive(false);
                    ResourceBarEnergyTransform.gameObject.SetActive(false);
                    ResourceBarCurrencyTransform.gameObject.SetActive(true);
                    break;
                case VisibleResourceBars.CurrencyEnergy:
                    ResourceBarSpinTransform.gameObject.SetActive(false);
                    ResourceBarCurrencyTransform.gameObject.SetActive(true);
                    ResourceBarEnergyTransform.gameObject.SetActive(true);
                    break;
                case VisibleResourceBars.CurrencyRank:
                    ResourceBarEnergyTransform.gameObject.SetActive(false);
                    ResourceBarSpinTransform.gameObject.SetActive(false);
                    ResourceBarCurrencyTransform.gameObject.SetActive(true);
                    break;
                case VisibleResourceBars.OnlyEnergy:
                    ResourceBarCurrencyTransform.gameObject.SetActive(false);
                    ResourceBarSpinTransform.gameObject.SetActive(false);
                    ResourceBarEnergyTransform.gameObject.SetActive(true);
                    break;
                // The rank variants only affect these three bars: OnlyRank hides them all,
                // CurrencyRank shows currency only and EnergyRank energy only.
                case VisibleResourceBars.OnlyRank:
                    ResourceBarCurrencyTransform.gameObject.SetActive(false);
                    ResourceBarEnergyTransform.gameObject.SetActive(false);
                    ResourceBarSpinTransform.gameObject.SetActive(false);
                    break;
                case VisibleResourceBars.CurrencyEnergySpin:
                    ResourceBarCurrencyTransform.gameObject.SetActive(true);
                    ResourceBarEnergyTransform.gameObject.SetActive(true);
                    ResourceBarSpinTransform.gameObject.SetActive(true);
                    break;
                case VisibleResourceBars.EnergyRank:
                    ResourceBarSpinTransform.gameObject.SetActive(false);
                    ResourceBarCurrencyTransform.gameObject.SetActive(false);
                    ResourceBarEnergyTransform.gameObject.SetActive(true);
                    break;
                case VisibleResourceBars.None:
                    ResourceBarCurrencyTransform.gameObject.SetActive(false);
                    ResourceBarEnergyTransform.gameObject.SetActive(false);
                    ResourceBarSpinTransform.gameObject.SetActive(false);
                    break;
                case VisibleResourceBars.Automatic:
                case VisibleResourceBars.Current: //Active visibility states are set.
                    ResourceBarCurrencyTransform.gameObject.SetActive(currencyVisibility);
                    ResourceBarEnergyTransform.gameObject.SetActive(energyVisibility);
                    ResourceBarSpinTransform.gameObject.SetActive(spinVisibility);
                    break;
            }
        }

        public void SetCloseButtonVisibility(bool isVisible)
        {
            CloseButtonTransform.gameObject.SetActive(isVisible);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Top of the open-window stack, or None when nothing is open.
        /// </summary>
        public WindowIdentifiers CurrentWindowIdentifier
        {
            get { return GetChildWindowOnTop(); }
        }

        public WindowIdentifiers GetChildWindowOnTop()
        {
            if (_activeChildWindows.Count == 0)
            {
                return WindowIdentifiers.None;
            }
            return _activeChildWindows.Peek();
        }

        public bool IsWindowOpened(WindowIdentifiers windowIdentifier)
        {
            return (_activeChildWindows.Contains(windowIdentifier));
        }

        /// <summary>
        /// Maps a tag to a fixed set of identifiers and reports whether any of them is open
        /// anywhere in the stack, not only on top; unlisted tags give false.
        /// </summary>
        public bool IsWindowOpenedByType(WindowTags windowTag)
        {
            switch (windowTag)
            {
                case WindowTags.Game:
                    return _activeChildWindows.Contains(WindowIdentifiers.LevelComplete) ||
                           _activeChildWindows.Contains(WindowIdentifiers.InLevel) ||
                           _activeChildWindows.Contains(WindowIdentifiers.IntroScreen) ||
                           _activeChildWindows.Contains(WindowIdentifiers.InLevelOptions) ||
                           _activeChildWindows.Contains(WindowIdentifiers.InLevelPause) ||
                           _activeChildWindows.Contains(WindowIdentifiers.LevelFail) ||
                           _activeChildWindows.Contains(WindowIdentifiers.LevelLoot);
                case WindowTags.MainMenu:
                    return _activeChildWindows.Contains(WindowIdentifiers.MainMenu) ||
                           _activeChildWindows.Contains(WindowIdentifiers.MainMenuOptions) ||
                           _activeChildWindows.Contains(WindowIdentifiers.MainMenuAlertMessage) ||
                           _activeChildWindows.Contains(WindowIdentifiers.MainMenuEventAlert) ||
                           _activeChildWindows.Contains(WindowIdentifiers.Golem) ||
                           _activeChildWindows.Contains(WindowIdentifiers.MainMenuShopUnityPurchasing);
                case WindowTags.InformationScreen:
                    return _activeChildWindows.Contains(WindowIdentifiers.InformationScreenWelcome) ||
                           _activeChildWindows.Contains(WindowIdentifiers.InformationScreenLearning) ||
                           _activeChildWindows.Contains(WindowIdentifiers.InformationScreenLevelUp) ||
                           _activeChildWindows.Contains(WindowIdentifiers.InformationScreenRankUp) ||
                           _activeChildWindows.Contains(WindowIdentifiers.InformationScreenCommon);
                case WindowTags.Settings:
                    return _activeChildWindows.Contains(WindowIdentifiers.SettingsSound) ||
                           _activeChildWindows.Contains(WindowIdentifiers.SettingsGraphic) ||
                           _activeChildWindows.Contains(WindowIdentifiers.SettingsMove);
                case WindowTags.Authorization:
                    return _activeChildWindows.Contains(WindowIdentifiers.Login) ||
                           _activeChildWindows.Contains(WindowIdentifiers.CreateNewAccount) ||
                           _activeChildWindows.Contains(WindowIdentifiers.ChooseHero);
                case WindowTags.ConvertAccountAndShowBanners:
                    return _activeChildWindows.Contains(WindowIdentifiers.ConvertAccountTypeStart) ||
                           _activeChildWindows.Contains(WindowIdentifiers.ConvertAccountTypeFill) ||
                           _activeChildWindows.Contains(WindowIdentifiers.ConvertAccountTypeEnd);
                case WindowTags.Vault:
                    return _activeChildWindows.Contains(WindowIdentifiers.Armory) ||
                           _activeChildWindows.Contains(WindowIdentifiers.Hero) ||
                           _activeChildWindows.Contains(WindowIdentifiers.Talent);
                case WindowTags.Armory:
                    return _activeChildWindows.Contains(WindowIdentifiers.Forge) ||
                           _activeChildWindows.Contains(WindowIdentifiers.ColorSwap);
                case WindowTags.Map:
                    return _activeChildWindows.Contains(WindowIdentifiers.Travel) ||
                           _activeChildWindows.Contains(WindowIdentifiers.Teleport);
                default:
                    return false;
            }
        }

        /// <summary>
        /// Returns null for an identifier that was never registered, where the indexer used
        /// elsewhere would throw.
        /// </summary>
        public WindowData GetWindowData(WindowIdentifiers windowIdentifier)
        {
            return _windows.ContainsKey(windowIdentifier) ? _windows[windowIdentifier] : null;
        }

        /// <summary>
        /// Recursively sets the layer on root and every descendant, since a GameObject's layer is
        /// not inherited by its children.
        /// </summary>
        public void MoveToLayer(Transform root, int layer)
        {
            root.gameObject.layer = layer;
            foreach (Transform child in root)
            {
                MoveToLayer(child, layer);
            }
        }

        /// <summary>
        /// Called before the new window is pushed, so the index is the depth being left; Insert
        /// shifts any older entries at that index upward rather than replacing them. Example: with
        /// two windows open, opening a third stores the current state at index 2, and closing that
        /// third window (count back to 2) reads index 2.
        /// </summary>
        private void GetCloseButtonVisibilitySnapshot()
        {
            _closeButtonVisibilityHistory.Insert(_activeChildWindows.Count, CloseButtonTransform.gameObject.activeSelf);
        }

        /// <summary>
        /// childLevel is the stack count after removal, i.e. the index written when the closed
        /// window was opened.
        /// </summary>
        private void ApplyCloseButtonVisibilitySnapshot(int childLevel)
        {
            bool state = _closeButtonVisibilityHistory[childLevel];
            CloseButtonTransform.gameObject.SetActive(state);
        }

        /// <summary>
        /// Same indexing as the close button history: one entry inserted at the current depth
        /// before the push.
        /// </summary>
        private void GetResourceBarVisibilitySnapshot()
        {
            _resourceBarVisibilityHistory.Insert(_activeChildWindows.Count, new ResourceBarVisibility
            {
                ResourcePanel = ResourcePanel.gameObject.activeSelf,
                Currency = ResourceBarCurrencyTransform.gameObject.activeSelf,
                Energy = ResourceBarEnergyTransform.gameObject.activeSelf,
                Spin = ResourceBarSpinTransform.gameObject.activeSelf
            });
        }

        /// <summary>
        /// Restores the panel and the three bars together from the entry for the depth being
        /// returned to.
        /// </summary>
        private void ApplyResourceBarVisibilitySnapshot(int childLevel)
        {
            ResourceBarVisibility visibility = _resourceBarVisibilityHistory[childLevel];
            ResourcePanel.gameObject.SetActive(visibility.ResourcePanel);
            ResourceBarCurrencyTransform.gameObject.SetActive(visibility.Currency);
            ResourceBarEnergyTransform.gameObject.SetActive(visibility.Energy);
            ResourceBarSpinTransform.gameObject.SetActive(visibility.Spin);
        }

        /// <summary>
        /// With closeAllOtherChilds and at least one window open, the request is stored in fields
        /// and replayed by AllWindowsClosedOpenThatWindow once CloseAllChildWindows has emptied the
        /// stack; otherwise the window opens at once on top of whatever is open.
        /// </summary>
        public void OpenChildWindow(WindowIdentifiers windowIdentifier, bool closeAllOtherChilds = false,
            bool showCloseButton = true,
            VisibleResourceBars visibleResourceBars = VisibleResourceBars.Current, Action actionToInvoke = null)
        {
            if (closeAllOtherChilds && _activeChildWindows.Count > 0)
            {
                _targetWindowIdentifier = windowIdentifier;
                _showCloseButton = showCloseButton;
                _visibleResourceBars = visibleResourceBars;
                _actionToInvokeAfterOpen = actionToInvoke;
                AllWindowsClosed += AllWindowsClosedOpenThatWindow;
                // Current keeps the bars unchanged while the old windows close; the new window
                // applies its own setting when it opens.
                CloseAllChildWindows(VisibleResourceBars.Current);
            }
            else
            {
                OpenChildWindow(windowIdentifier, showCloseButton, visibleResourceBars, actionToInvoke);
            }
        }

        /// <summary>
        /// One-shot: unsubscribes first so later AllWindowsClosed events don't reopen the window.
        /// </summary>
        private void AllWindowsClosedOpenThatWindow()
        {
            AllWindowsClosed -= AllWindowsClosedOpenThatWindow;
            OpenChildWindow(_targetWindowIdentifier, _showCloseButton, _visibleResourceBars, _actionToInvokeAfterOpen);
        }

        /// <summary>
        /// Snapshots are taken even when the window is already in the stack; it is then not pushed
        /// again but is activated and animated anew.
        /// </summary>
        private void OpenChildWindow(WindowIdentifiers windowIdentifier, bool showCloseButton,
            VisibleResourceBars visibleResourceBars, Action actionToInvoke = null)
        {
            GetResourceBarVisibilitySnapshot();
            GetCloseButtonVisibilitySnapshot();
            if (!_activeChildWindows.Contains(windowIdentifier))
            {
                _activeChildWindows.Push(windowIdentifier);
            }
            WindowData windowData = _windows[windowIdentifier];
            // Culling and the background blocker run after the push, so both see the new depth;
            // the level-0 layer moves to the main camera when bars are None.
            SetCullingMask(visibleResourceBars != VisibleResourceBars.None);
            ShowBackgroundBlocker();

            windowData.WindowTransform.gameObject.SetActive(true);
            if (WindowOpening != null)
            {
                WindowOpening(windowData);
            }

            _actionToInvokeAfterOpen = actionToInvoke;
            // Scale is reset to one so the tween's second argument is full size; the tween runs
            // from WindowOpenScale over WindowOpenTime.
            windowData.WindowTransform.localScale = Vector3.one;

            // Only the latest open is tracked: if another window opens before this tween finishes,
            // this one's completion no longer matches and its callback and WindowOpened are
            // skipped.
            _targetWindowIdentifierForOpenAnimate = windowIdentifier;
            PanAnimation.Scale(windowData.WindowTransform.gameObject, WindowOpenScale,
                windowData.WindowTransform.localScale, WindowOpenTime, LeanTweenType.easeOutBack, 0,
                ScreenOperationsAfterAnimate.Open);

            // Close button and bars change at once, not when the tween completes.
            SetCloseButtonVisibility(showCloseButton);
            SetVisibleResourceBars(visibleResourceBars);
        }

        /// <summary>
        /// Closes one window per pass: the top window is closed and the one-shot WindowClosed
        /// handler schedules the next pass after a fixed update. With three windows open this takes
        /// three passes, and the fourth finds the stack empty and raises AllWindowsClosed. The loop
        /// advances only when WindowClosed is raised.
        /// </summary>
        public void CloseAllChildWindows(VisibleResourceBars visibleResourceBars = VisibleResourceBars.Current)
        {
            if (_activeChildWindows.Count == 0)
            {
                if (AllWindowsClosed != null)
                {
                    AllWindowsClosed();
                }
            }
            else
            {
                _visibleResourceBarsForAllWindowsClosing = visibleResourceBars;
                WindowClosed += WindowClosedCheckForAllWindowsClosed;
                CloseChildWindow(visibleResourceBars);
            }
        }

        /// <summary>
        /// Unsubscribes before scheduling so each pass adds exactly one handler. Deferring also
        /// lets ClosingChildWindow finish its remaining steps when the close completed
        /// synchronously for an inactive window.
        /// </summary>
        private void WindowClosedCheckForAllWindowsClosed(WindowData windowData)
        {
            WindowClosed -= WindowClosedCheckForAllWindowsClosed;
            LegendaryTeam.Instance.DoAfterFixedUpdate(() => CloseAllChildWindows(_visibleResourceBarsForAllWindowsClosing));
        }

        /// <summary>
        /// Closes the top window; does nothing when the stack is empty.
        /// </summary>
        public void CloseChildWindow(VisibleResourceBars visibleResourceBars = VisibleResourceBars.Automatic,
            Action actionToInvoke = null)
        {
            if (_activeChildWindows.Count == 0)
            {
                return;
            }
            WindowData windowData = _windows[_activeChildWindows.Peek()];
            CloseChildWindow(windowData.WindowIdentifier, visibleResourceBars, actionToInvoke);
        }

        /// <summary>
        /// Ignored unless the identifier is open; the window leaves the stack before
        /// ClosingChildWindow runs, so culling and the depth-indexed snapshots use the remaining
        /// count.
        /// </summary>
        public void CloseChildWindow(WindowIdentifiers windowIdentifier,
            VisibleResourceBars visibleResourceBars = VisibleResourceBars.Automatic, Action actionToInvoke = null)
        {
            if (_activeChildWindows.Count == 0 || !IsWindowOpened(windowIdentifier))
            {
                return;
            }
            _activeChildWindows.Remove(windowIdentifier);
            ClosingChildWindow(windowIdentifier, visibleResourceBars, actionToInvoke);
        }

        /// <summary>
        /// For an active window the close finishes when the tween completes; an inactive one is
        /// completed synchronously here, so WindowClosed fires before the bar and snapshot steps
        /// below.
        /// </summary>
        private void ClosingChildWindow(WindowIdentifiers windowIdentifier,
            VisibleResourceBars visibleResourceBars = VisibleResourceBars.Automatic, Action actionToInvoke = null)
        {
            WindowData windowData = _windows[windowIdentifier];

            if (WindowClosing != null)
            {
                WindowClosing(windowData);
            }

            // Recomputed without the closing window, so the child camera switches to the highest
            // remaining level before the tween ends.
            SetCullingMask(visibleResourceBars != VisibleResourceBars.None);
            _targetWindowIdentifierForCloseAnimate = windowIdentifier;
            _actionToInvokeAfterClose = actionToInvoke;
            if (windowData.WindowTransform.gameObject.activeInHierarchy)
            {
                PanAnimation.Scale(windowData.WindowTransform.gameObject, windowData.WindowTransform.localScale,
                    WindowCloseScale,
                    WindowCloseTime, LeanTweenType.easeInOutBack, 0, ScreenOperationsAfterAnimate.Close);
            }
            else
            {
                WindowPanAnimationCompleted(windowData.WindowTransform.gameObject,
                    ScreenOperationsAfterAnimate.Close);
            }

            SetVisibleResourceBars(visibleResourceBars);
            // Restores the close button saved at the remaining depth, e.g. closing the second of
            // two windows (count back to 1) reads index 1; skipped when InformationScreenCommon is
            // now on top, which keeps the current button state.
            if (GetChildWindowOnTop() != WindowIdentifiers.InformationScreenCommon)
            {
                ApplyCloseButtonVisibilitySnapshot(_activeChildWindows.Count);
            }
            // Only Automatic restores the saved bars and panel; any other value keeps what
            // SetVisibleResourceBars just set.
            if (visibleResourceBars == VisibleResourceBars.Automatic)
                ApplyResourceBarVisibilitySnapshot(_activeChildWindows.Count);
        }

        /// <summary>
        /// Receives every PanAnimation completion and acts only when the animated object is the
        /// window stored as the current open or close target, so other tweens are ignored.
        /// </summary>
        private void WindowPanAnimationCompleted(GameObject animatedGameObject,
            ScreenOperationsAfterAnimate screenOperationsAfterAnimate)
        {
            WindowData windowData;
            if (screenOperationsAfterAnimate == ScreenOperationsAfterAnimate.Close)
            {
                if (!_windows.ContainsKey(_targetWindowIdentifierForCloseAnimate))
                {
                    return;
                }
                windowData = _windows[_targetWindowIdentifierForCloseAnimate];
                if (windowData.WindowTransform.gameObject != animatedGameObject)
                {
                    return;
                }
                // The stack was already updated by the close, so zero means the last window is
                // gone.
                if (_activeChildWindows.Count == 0)
                {
                    CloseButtonTransform.gameObject.SetActive(false);
                }
                // HideBackgroundBlocker relies on the reduced count to pick the screenshot slot to
                // discard.
                HideBackgroundBlocker();
                windowData.WindowTransform.gameObject.SetActive(false);
                animatedGameObject.gameObject.SetActive(false);
                // Scale is reset so a later open starts from one.
                animatedGameObject.transform.localScale = Vector3.one;
                _targetWindowIdentifierForCloseAnimate = WindowIdentifiers.None;
                // The callback runs before WindowClosed, so it fires before the
                // CloseAllChildWindows loop or a pending close-all-then-open reacts.
                if (_actionToInvokeAfterClose != null)
                {
                    _actionToInvokeAfterClose();
                }

                if (WindowClosed != null)
                {
                    WindowClosed(windowData);
                }
            }
            else
            {
                if (!_windows.ContainsKey(_targetWindowIdentifierForOpenAnimate))
                {
                    return;
                }
                windowData = _windows[_targetWindowIdentifierForOpenAnimate];
                if (windowData.WindowTransform.gameObject != animatedGameObject)
                {
                    return;
                }
                // Target cleared before callbacks, so a callback that opens another window sets a
                // fresh target.
                _targetWindowIdentifierForOpenAnimate = WindowIdentifiers.None;
                if (_actionToInvokeAfterOpen != null)
                {
                    _actionToInvokeAfterOpen();
                }

                if (WindowOpened != null)
                {
                    WindowOpened(windowData);
                }
            }
        }

        /// <summary>
        /// Called after the new window is pushed. With fake screenshots, a blurred capture becomes
        /// the backdrop: the first window captures the main camera, deeper windows capture the
        /// child camera with the screenshot layer temporarily shown. The capture is stored in slot
        /// count-1, destroying the old texture there.
        /// </summary>
        public void ShowBackgroundBlocker()
        {
            if (UseFakeScreenShot)
            {
                Texture2D blurredImage;
                if (_activeChildWindows.Count > 1)
                {
                    ChildWindowCamera.LayerCullingShow(_layerFakeScreenshot);
                    blurredImage = CreateBlurryScreenshot(ChildWindowCamera);
                    ChildWindowCamera.LayerCullingHide(_layerFakeScreenshot);
                }
                else
                {
                    blurredImage = CreateBlurryScreenshot(MainCamera);
                }
                if (_activeChildWindows.Count > 0)
                {
                    // With five or more windows open there is no slot, and the method returns
                    // without changing the sprite or camera layers.
                    if (_activeChildWindows.Count - 1 < 0 ||
                        _activeChildWindows.Count - 1 >= _fakeScreenshots.Count())
                    {
                        return;
                    }
                    Destroy(_fakeScreenshots[_activeChildWindows.Count - 1]);
                    _fakeScreenshots[_activeChildWindows.Count - 1] = blurredImage;
                }

                FakeBackgroundSprite.GetComponent<UITexture>().mainTexture = blurredImage;
                FakeBackgroundSprite.gameObject.SetActive(true);
                // The main camera stops drawing the default layer, so the screenshot stands in for
                // the live scene.
                MainCamera.LayerCullingHide(_layerDefault);
            }
            else
            {
                // Without fake screenshots only the blocker's parent is shown, with the screenshot
                // sprite off.
                FakeBackgroundSprite.gameObject.SetActive(false);
            }
            FakeBackgroundSprite.parent.gameObject.SetActive(true);
            MainCamera.LayerCullingShow(_layerFakeScreenshot);
        }

        /// <summary>
        /// Called after a close has removed the window, so the count equals the closed window's
        /// slot. Example: closing the second of two windows destroys slot 1 and shows slot 0,
        /// keeping the blocker up. Only when no window remains, or fake screenshots are off, are
        /// the blocker hidden and the main camera's default layer restored.
        /// </summary>
        public void HideBackgroundBlocker()
        {
            if (UseFakeScreenShot)
            {
                if (_activeChildWindows.Count < 4 && _fakeScreenshots[_activeChildWindows.Count] != null)
                {
                    Destroy(_fakeScreenshots[_activeChildWindows.Count]);
                }
                if (_activeChildWindows.Count > 0)
                {
                    FakeBackgroundSprite.GetComponent<UITexture>().mainTexture =
                        _fakeScreenshots[_activeChildWindows.Count - 1];
                    return;
                }
            }
            MainCamera.LayerCullingHide(_layerFakeScreenshot);
            MainCamera.LayerCullingShow(_layerDefault);
            FakeBackgroundSprite.gameObject.SetActive(false);
            FakeBackgroundSprite.parent.gameObject.SetActive(false);
        }

        /// <summary>
        /// Renders the camera once into a third-size target with BlurOptimized enabled just for
        /// that render, e.g. 1920x1080 gives 640x360, then copies it into an RGB24 texture without
        /// mipmaps. The camera must carry a BlurOptimized component. The caller owns the returned
        /// texture.
        /// </summary>
        private Texture2D CreateBlurryScreenshot(Camera targetCamera)
        {
            int width = Mathf.RoundToInt(Screen.width / 3f);
            int height = Mathf.RoundToInt(Screen.height / 3f);
            var screenshot = new Texture2D(width, height, TextureFormat.RGB24, false);
            var renderTexture = new RenderTexture(width, height, 24);
            UnityStandardAssets.ImageEffects.BlurOptimized blurOptimized = targetCamera.GetComponent<UnityStandardAssets.ImageEffects.BlurOptimized>();
            targetCamera.targetTexture = renderTexture;
            blurOptimized.enabled = true;
            targetCamera.Render();
            blurOptimized.enabled = false;
            // ReadPixels copies from the active render texture, so it must be set before the read;
            // both targets are cleared afterwards so normal rendering resumes.
            RenderTexture.active = renderTexture;
            screenshot.ReadPixels(new Rect(0, 0, width, height), 0, 0);
            screenshot.Apply(false);
            targetCamera.targetTexture = null;
            RenderTexture.active = null;
            Destroy(renderTexture);
            return screenshot;
        }

        /// <summary>
        /// Copies the full screen at native resolution from the currently active render target
        /// without blur; the camera argument is not read.
        /// </summary>
        private Texture2D CreateScreenshot(Camera targetCamera)
        {
            var screenshot = new Texture2D(Screen.width, Screen.height);
            screenshot.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
            screenshot.Apply();
            return screenshot;
        }

        /// <summary>
        /// Dictionary.Add throws on a duplicate identifier, so each WindowsData entry needs its
        /// own.
        /// </summary>
        private void RegisterWindow(WindowData windowData)
        {
            _windows.Add(windowData.WindowIdentifier, windowData);
        }

        #endregion

        #region Properties

        private static WindowController instance;
        /// <summary>
        /// Found lazily with FindObjectOfType and cached; stays null, and is searched again on each
        /// access, while no controller exists in the scene.
        /// </summary>
        public static WindowController Instance
        {
            get
            {
                if (instance == null)
                    instance = FindObjectOfType<WindowController>();
                
                return instance;
            }
        }

        #endregion

        #region EventHandler

        /// <summary>
        /// Only raises the event; closing is left to subscribers.
        /// </summary>
        public void FireCloseButtonClicked()
        {
            if (CloseButtonClicked != null)
            {
                CloseButtonClicked();
            }
        }

        /// <summary>
        /// Disables and re-enables the child camera immediately, the same toggle SetCullingMask
        /// defers to after the fixed update.
        /// </summary>
        private void RefreshChildWindowCamera()
        {
            ChildWindowCamera.enabled = false;
            ChildWindowCamera.enabled = true;
        }

        #endregion
    }
}
