/*
 * Shows a pop-up of team avatars beside the priest when the priest is tapped without dragging,
 * highlights the avatar the finger drags over, and on release starts the priest's action on that
 * avatar's character through LT.Game.BeginAttack. Enabling subscribes only to GameCycleStarted; a
 * successful cycle start with a priest in MyTeam stores the priest and a copy of the team, and
 * subscribes the tap, death and cycle-end handlers. A tap opens the panel and adds gesture drag
 * and finger-up handlers, which finger-up removes before closing. Opening and closing both end in
 * the animation-completed handler, which raises the static opened or closed event and, on close,
 * reparents the panel back under the GameController.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Dranolio.PanLog;
using LegendaryLibrary;
using UnityEngine;
using Random = UnityEngine.Random;
using LegendaryLibrary.Models.General;

public class PriestHealAvatarPanel : MonoBehaviour
{
    public PanLog Log = new PanLog("PriestHealAvatarPanel", DebugLevels.Error); // Log Class

    /// <summary>
    /// Offset in world units from the priest's position, used to test whether the side the panel
    /// would open on is still inside the GameController's horizontal borders.
    /// </summary>
    private const float PanelPositionEpsilon = 0.1f;
    /// <summary>
    /// Durations passed to PanAnimation.Scale for the open and close tweens.
    /// </summary>
    public const float WindowOpenTime = 0.4f;
    public const float WindowCloseTime = 0.4f;

    #region Fields

    /// <summary>
    /// LT is Singleton Object Class
    /// </summary>
    private LegendaryTeam _lt;

    /// <summary>
    /// The priest found in MyTeam at cycle start; the panel is parented to its transform and it is
    /// the source passed to BeginAttack.
    /// </summary>
    public CharacterBehaviour CurrentCharacterBehaviour;
    /// <summary>
    /// Filled by index in InitializeAvatars, so it needs at least as many entries as the team list;
    /// entries beyond the team count stay hidden.
    /// </summary>
    public List<PriestHealAvatarItem> HealAvatarItems = new List<PriestHealAvatarItem>();
    /// <summary>
    /// Its active state is what IsOpened reports, and its local scale is what the open and close
    /// tweens animate.
    /// </summary>
    public Transform HealAvatarTransform;

    public bool UseAvatarPanel;
    public bool UseAnimation;
    public float WaitingTimeBeforeOpenAvatar;

    // Sounds
    public AudioClip OpenHealPadAudioClip;

    private Transform _currentAvatartItemHitTransform;

    private GameController _gameController;

    private PanAnimation _panAnimation;

    /// <summary>
    /// Copy of MyTeam taken at cycle start; null until a cycle with a priest has started.
    /// </summary>
    private List<CharacterBehaviour> _teamListInCurrentLevel;

    private RaycastHit2D _raycastHitItem;
    private RaycastHit2D _raycastHitPanel;

    private Vector2 _dragStartPosition;

    /// <summary>
    /// True from a successful open until the close completes; DeactivateListeners uses it to decide
    /// whether to drop gesture handlers and clear SelectedEnemy.
    /// </summary>
    private bool _isOpened = false;
    /// <summary>
    /// True while an open or close tween runs; InitializeHealAvatarPanel refuses to open while it
    /// is set.
    /// </summary>
    private bool _isAnimationContinue = false;
    #endregion

    #region Vectors and Scales

    /// <summary>
    /// Local offsets under the priest's transform: 120 units to the left or right and 120 up.
    /// </summary>
    private readonly Vector2 _panelPositionLeft = new Vector2(-120, 120);
    private readonly Vector2 _panelPositionRight = new Vector2(120, 120);

    /// <summary>
    /// The open tween grows from 0.8 to the current scale; the close tween shrinks to 0.4, and the
    /// completion handler then resets the scale to one.
    /// </summary>
    public readonly Vector3 WindowOpenScale = Vector3.one * 0.8f;
    public readonly Vector3 WindowCloseScale = Vector3.one * 0.4f;

    #endregion

    #region Events
    /// <summary>
    /// Static, so subscribers hear the event from whichever panel instance raised it.
    /// </summary>
    public static event Action AvatarPanelOpened;
    public static event Action AvatarPanelClosed;
    #endregion

    #region Properties
    /// <summary>
    /// if lt is null return LegendaryTeam.Instance
    /// </summary>
    public LegendaryTeam LT
    {
        // Resolves LegendaryTeam.Instance on first read and caches it; the setter can replace it.
        private get
        {
            return _lt ?? (_lt = LegendaryTeam.Instance);
        }
        set
        {
            _lt = value;
        }
    }

    public bool IsOpened
    {
        // Reads activeInHierarchy, so this is also false while any parent is inactive, unlike
        // _isOpened.
        get { return this.HealAvatarTransform.gameObject.activeInHierarchy; }
    }

    public Transform CurrentAvatarPanelHitTransform { get; set; }

    /// <summary>
    /// Setting this switches the glow off on the old item and on for the new one, and makes the new
    /// item's character the GameController's SelectedEnemy; setting null clears the glow but leaves
    /// SelectedEnemy unchanged.
    /// </summary>
    public Transform CurrentAvatartItemHitTransform
    {
        get { return _currentAvatartItemHitTransform; }
        set
        {
            if (_currentAvatartItemHitTransform != null)
            {
                _currentAvatartItemHitTransform.GetComponent<PriestHealAvatarItem>().AvatarBackgroundGlowSprite.gameObject.SetActive(false);
            }

            _currentAvatartItemHitTransform = value;

            if (_currentAvatartItemHitTransform != null)
            {
                _currentAvatartItemHitTransform.GetComponent<PriestHealAvatarItem>().AvatarBackgroundGlowSprite.gameObject.SetActive(true);
                this.LT.GameController.SelectedEnemy = _currentAvatartItemHitTransform.GetComponent<PriestHealAvatarItem>().CharacterBehaviour;
            }
        }
    }
    #endregion

    #region Unity Methods
    void Awake()
    {
        this._gameController = LT.GameController;

        // Reset Avatars on Awake
        ResetAvatars();
    }

    /// <summary>
    /// Only the cycle-start handler is added here; the rest are added per cycle in
    /// GameController_GameCycleStarted.
    /// </summary>
    void OnEnable()
    {
        this.ActivateListeners();
    }
    void OnDisable()
    {
        // Closes before unsubscribing, so the close path runs while the handlers are still
        // attached.
        this.CloseHealAvatarPanel();
        this.DeactivateListeners();
    }
    #endregion

    #region Public Methods

    /// <summary>
    /// Returns false without opening when avatars cannot be bound, the panel is disabled,
    /// LT.IsHealPadOpened is false, or a tween is running; InitializeAvatars is evaluated first, so
    /// items may be bound and shown even when a later check fails.
    /// </summary>
    private bool InitializeHealAvatarPanel()
    {
        if (!this.InitializeAvatars() || !UseAvatarPanel || !LT.IsHealPadOpened || _isAnimationContinue)
        {
            return false;
        }
        this._isOpened = true;
        // Parenting to the priest makes the fixed local offsets follow the character.
        transform.parent = this.CurrentCharacterBehaviour.CharacterTransform;
        this.transform.localRotation = CurrentCharacterBehaviour.SpineAnimation.transform.rotation;
        Vector2 panelPos;
        // Compares the quaternion's y component: a facing of (0,180,0) gives y = 1, so the left
        // side is tested; with no rotation y = 0 and the right side is tested. If the point 0.1
        // units toward that side lies outside the borders, the opposite offset is used and the
        // panel is turned 180 degrees.
        if (this.transform.localRotation.y > 0)
        {
        
            panelPos = this.CurrentCharacterBehaviour.CharacterTransform.position + Vector3.left * PanelPositionEpsilon;
            if (_gameController.IsInsideHorizontalBorders(_gameController.transform.InverseTransformPoint(panelPos)))
            {
                this.transform.localPosition = this._panelPositionLeft;
            }
            else
            {
                this.transform.localPosition = this._panelPositionRight;
                this.transform.Rotate(0, 180, 0);
            }
        }
        else
        {
            panelPos = this.CurrentCharacterBehaviour.CharacterTransform.position + Vector3.right * PanelPositionEpsilon;
            if (_gameController.IsInsideHorizontalBorders(_gameController.transform.InverseTransformPoint(panelPos)))
            {
                this.transform.localPosition = _panelPositionRight;
            }
            else
            {
                this.transform.localPosition = _panelPositionLeft;
                this.transform.Rotate(0, 180, 0);
            }
        }

        LT.AudioController.PlayGuiAudio(OpenHealPadAudioClip,null,0);
        
        //don't have delay so couldn't use 'WaitingTimeBeforeOpenAvatar'
        if (!UseAnimation)
        {
            HealAvatarTransform.gameObject.SetActive(true);
            // Calls the completion handler directly so AvatarPanelOpened fires the same way as
            // after a tween.
            PriestHealAvatarPanel_AnimationCompleted(HealAvatarTransform.gameObject, ScreenOperationsAfterAnimate.Open);
        }
        else
        {
            _isAnimationContinue = true;
            // Subscribed before starting the tween; the handler removes itself once the panel's
            // own animation completes.
            PanAnimation.AnimationCompleted += this.PriestHealAvatarPanel_AnimationCompleted;
            PanAnimation.Scale(HealAvatarTransform.gameObject, WindowOpenScale, HealAvatarTransform.transform.localScale, WindowOpenTime, LeanTweenType.easeOutBack,0, ScreenOperationsAfterAnimate.Open);
        }      

        return true;
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Fails when there is no team, no priest, or the priest is not in the team list; otherwise
    /// item i is bound to team member i and shown.
    /// </summary>
    private bool InitializeAvatars()
    {
        //we don't have any avatar or character that initialize an active item
        if (_teamListInCurrentLevel == null || _teamListInCurrentLevel.Count == 0 || this.CurrentCharacterBehaviour == null ||
                    !_teamListInCurrentLevel.Contains(this.CurrentCharacterBehaviour))
        {
            return false;
        }
        for (int i = 0; i < _teamListInCurrentLevel.Count; i++)
        {
            HealAvatarItems[i].CharacterBehaviour = _teamListInCurrentLevel[i];
            HealAvatarItems[i].gameObject.SetActive(true);
        }
        return true;
    }

    /// <summary>
    /// Animates only when animation is on and the panel is visible; otherwise it hides at once and
    /// runs the completion handler directly, so even an already hidden panel is reparented,
    /// unhighlighted and raises AvatarPanelClosed.
    /// </summary>
    private void CloseHealAvatarPanel()
    {
        if (UseAnimation && HealAvatarTransform.gameObject.activeInHierarchy)
        {
            this._isAnimationContinue = true;
            PanAnimation.AnimationCompleted += this.PriestHealAvatarPanel_AnimationCompleted;
            PanAnimation.Scale(HealAvatarTransform.gameObject, HealAvatarTransform.transform.localScale, WindowCloseScale,
                               WindowCloseTime, LeanTweenType.easeInBack, 0, ScreenOperationsAfterAnimate.Close);
        } 
        else
        { 
            HealAvatarTransform.gameObject.SetActive(false);
            PriestHealAvatarPanel_AnimationCompleted(this.HealAvatarTransform.gameObject, ScreenOperationsAfterAnimate.Close);
        }
    }

    /// <summary>
    /// Hides every item, marks it active again and hides its gravestone, clearing deaths from the
    /// previous round; runs on Awake and on each successful cycle start.
    /// </summary>
    private void ResetAvatars()
    {
        Log.Warning("Reset Avatars", String.Empty);
        foreach (var healAvatarItem in HealAvatarItems)
        {
            healAvatarItem.gameObject.SetActive(false);
            healAvatarItem.IsActive = true;
            healAvatarItem.GraveStoneSprite.gameObject.SetActive(false);
        }

    }
    #endregion

    #region Game Controller Events

    /// <summary>
    /// Deactivate then Activate drops every handler and re-adds only GameCycleStarted, so the
    /// per-cycle subscriptions are not doubled when the next cycle adds them again.
    /// </summary>
    void GameController_GameCycleEnded(bool isSUccessful)
    {
        Log.Warning("GameController_GameCycleEnded", String.Empty);
        this.transform.parent = this.LT.GameController.transform;
        this.DeactivateListeners();
        this.ActivateListeners();
        CloseHealAvatarPanel();
    }

    /// <summary>
    /// Clears the running-tween flag for any completed animation, even one on another object,
    /// before filtering out other objects.
    /// </summary>
    private void PriestHealAvatarPanel_AnimationCompleted(GameObject go, ScreenOperationsAfterAnimate screenOperationsAfterAnimate)
    {
        _isAnimationContinue = false;
        if (go != this.HealAvatarTransform.gameObject)
        {
            return;
        }

        PanAnimation.AnimationCompleted -= this.PriestHealAvatarPanel_AnimationCompleted;

        if (screenOperationsAfterAnimate == ScreenOperationsAfterAnimate.Close)
        {
            this.transform.parent = LT.GameController.transform;
            this.CurrentAvatartItemHitTransform = null;
            this._isOpened = false;
            // Resetting to one gives the next open tween its end scale, for example 0.8 growing
            // back to 1.
            HealAvatarTransform.localScale = Vector3.one;
            if (AvatarPanelClosed != null)
            {
                AvatarPanelClosed();
            }
        }
        else
        {
            if (AvatarPanelOpened != null)
            {
                AvatarPanelOpened();
            }
        }
    }
    /// <summary>
    /// Every active item bound to the dead character is told of the death; only the priest's own
    /// death then tears the panel down the same way a cycle end does.
    /// </summary>
    private void PriestHealAvatarPanel_CharacterDead(CharacterBehaviour character)
    {
        foreach (var healAvatarItem in HealAvatarItems)
        {
            if (healAvatarItem.IsActive && healAvatarItem.CharacterBehaviour == character)
            {
                healAvatarItem.HealAvatarItem_CharacterDead(character);
            }
        }

        if (character != CurrentCharacterBehaviour)
        {
            return;
        }
        this.transform.parent = LT.GameController.transform;
        this.DeactivateListeners();
        this.ActivateListeners();
        CloseHealAvatarPanel();
    }
    #endregion

    #region GameController Events

    private void GameController_GameCycleStarted(bool isSuccessful, List<CharacterBehaviour> charactersOnScreen)
    {
        if (!isSuccessful)
        {
            return;
        }

        Log.Warning("GameController_GameCycleStarted", String.Empty);
        //if it's restarting the game avatars must reset
        ResetAvatars();

        // Without a priest nothing else is subscribed, so the panel stays idle for this cycle.
        if (LT.GameController.MyTeam.Find(c => c.Character.CharacterType == CharacterData.CharacterTypes.Priest) != null)
        {
            this.CurrentCharacterBehaviour =
                LT.GameController.MyTeam.Find(c => c.Character.CharacterType == CharacterData.CharacterTypes.Priest);
        }
        else
        {
            return;
        }
        // A copy, so later changes to MyTeam do not shift the index binding used by
        // InitializeAvatars.
        _teamListInCurrentLevel = LT.GameController.MyTeam.ToList();
        LT.GameController.GameCycleEnded += GameController_GameCycleEnded;
        LT.GameController.CharacterSelectedWithoutDrag += this.PriestHealAvatarPanel_CharacterSelectedWithoutDrag;
        LT.GameController.CharacterDead += this.PriestHealAvatarPanel_CharacterDead;
    }
    #endregion

    #region Control for Mouse Events

    /// <summary>
    /// Only a priest that is not moving opens the panel; gesture handlers are added only when it
    /// actually opened.
    /// </summary>
    private void PriestHealAvatarPanel_CharacterSelectedWithoutDrag(CharacterBehaviour character, Vector2 selectedPosition)
    {
        if (character.Character.CharacterType != CharacterData.CharacterTypes.Priest ||
            character.CurrentStatus == CharacterStatus.Moving)
        {
            return;
        }

        _dragStartPosition = selectedPosition;

        if (InitializeHealAvatarPanel())
        {
            VallarixGestureManager.OnFingerUp += PriestHealAvatarPanel_OnFingerUp;
            VallarixGestureManager.OnDragMove += PriestHealAvatarPanel_OnDragMove;
        }
    }

    private void PriestHealAvatarPanel_OnDragMove(Vector2 fingerPos, Vector2 delta)
    {

        // Drag steps with a delta magnitude under 3 are ignored.
        if (delta.magnitude < 3)
        {
            return;
        }

        Vector3 fingerWorldposition = UnityEngine.Camera.main.ScreenToWorldPoint(fingerPos);

        // Control Avatar Item Layer
        // Assign CurrentAvatartItemHitTransform at first so FingerUp event can not have any avatar item hit transform
        this._raycastHitItem = Physics2D.Raycast(fingerWorldposition - (Vector3)Constants.CursorDistance, //from (origin) 
                                             delta, // to (direction)
                                             10, (1 << 27));

        if (_raycastHitItem.collider != null)
        {
            // Returning on the same or an inactive item also skips the panel raycast for this
            // step.
            if (CurrentAvatartItemHitTransform == _raycastHitItem.collider.transform || !_raycastHitItem.transform.GetComponent<PriestHealAvatarItem>().IsActive)
            {
                return;
            }
            this.CurrentAvatartItemHitTransform = _raycastHitItem.collider.transform;
        }

        // Control Panel Layer
        this._raycastHitPanel = Physics2D.Raycast(fingerWorldposition - (Vector3)Constants.CursorDistance, // from (origin) 
                                           delta, // to (direction)
                                           10, (1 << 26));

        // A hit on layer 26, the panel layer, re-shows the panel and records the collider so
        // repeated hits do nothing.
        if (_raycastHitPanel.collider != null)
        {
            if (this.CurrentAvatarPanelHitTransform == this._raycastHitPanel.collider.transform)
            {
                return;
            }

            this.HealAvatarTransform.gameObject.SetActive(true);


            CurrentAvatarPanelHitTransform = _raycastHitPanel.collider.transform;
        }
        else if (_raycastHitItem.collider == null)
        {
            //Nothing heal!
            HealAvatarTransform.gameObject.SetActive(false);
            // With neither layer hit, the panel is hidden and both highlights cleared without the
            // close path, so no AvatarPanelClosed is raised here.
            this.CurrentAvatartItemHitTransform = null;
            this.CurrentAvatarPanelHitTransform = null;
        }

    }

    private void PriestHealAvatarPanel_OnFingerUp(Vector2 fingerPos)
    {
        Log.Warning("Entered On Finger Up" + fingerPos, String.Empty);
        // Unsubscribing first makes this run once per opening.
        VallarixGestureManager.OnFingerUp -= this.PriestHealAvatarPanel_OnFingerUp;
        VallarixGestureManager.OnDragMove -= this.PriestHealAvatarPanel_OnDragMove;
        Vector3 fingerWorldposition = UnityEngine.Camera.main.ScreenToWorldPoint(fingerPos);

        // Control Avatar Item Layer
        // Assign CurrentAvatartItemHitTransform at first so FingerUp event can not have any avatar item hit transform
        this._raycastHitItem = Physics2D.Raycast(fingerWorldposition - (Vector3)Constants.CursorDistance, //from (origin) 
                                             Vector3.forward, // to (direction)
                                             10, (1 << 27));

        if (_raycastHitItem.collider != null)
        {
            Log.Warning("Hit To -> " + _raycastHitItem.transform.GetComponent<PriestHealAvatarItem>().CharacterBehaviour.Character.Name, String.Empty);
            // Only a still active item starts the action, with the priest as source and the item's
            // character as target; the panel closes whether or not anything was hit.
            if (_raycastHitItem.transform.GetComponent<PriestHealAvatarItem>().IsActive)
            {
                LT.Game.BeginAttack(CurrentCharacterBehaviour, _raycastHitItem.transform.GetComponent<PriestHealAvatarItem>().CharacterBehaviour);
            }
        }
        CloseHealAvatarPanel();
    }
    #endregion

    #region Deactivate and Activate Methods
    /// <summary>
    /// Gesture handlers are removed and SelectedEnemy cleared only while the panel counts as open;
    /// removing a handler that was never added is a no-op for C# events.
    /// </summary>
    private void DeactivateListeners()
    {
        Log.Warning("DeActivate Heal Avatar Listeners > Is Opened Heal Panel > " + this._isOpened, String.Empty);
        if (_isOpened)
        {
            VallarixGestureManager.OnFingerUp -= PriestHealAvatarPanel_OnFingerUp;
            VallarixGestureManager.OnDragMove -= PriestHealAvatarPanel_OnDragMove;

            this.LT.GameController.SelectedEnemy = null;
        }
        this.LT.GameController.GameCycleStarted -= this.GameController_GameCycleStarted;
        this.LT.GameController.GameCycleEnded -= this.GameController_GameCycleEnded;
        this.LT.GameController.CharacterDead -= this.PriestHealAvatarPanel_CharacterDead;
        LT.GameController.CharacterSelectedWithoutDrag -= this.PriestHealAvatarPanel_CharacterSelectedWithoutDrag;

        PanAnimation.AnimationCompleted -= this.PriestHealAvatarPanel_AnimationCompleted;
    }

    private void ActivateListeners()
    {
        Log.Warning("Activate Heal Avatar Listeners", String.Empty);
        LT.GameController.GameCycleStarted += this.GameController_GameCycleStarted;
    }
    #endregion
}
