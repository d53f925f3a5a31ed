/*
 * Drives one hero slot in the in-game avatar panel, tied through Index to the party list. On
 * enable, the slot either fills in portrait, health bar and collider from HeroesOnParty[Index], or
 * hides itself when that entry is missing. A press selects the hero and sets the panel's shared
 * IsInTransaction flag, which blocks presses on other slots until the finger is lifted. The press
 * also hooks gesture events. Drag start and drag moves go to the game controller. Lifting the
 * finger unhooks everything and, only if a drag began, calls MoveOrTargetCharacter. Death events
 * and shortcut changes update the slot while it is enabled.
 */
using System;
using LegendaryLibrary.Models.General;

public class Button_Game_AvatarPanel_Avatar : UnityEngine.MonoBehaviour
{
    public event Action GameAvatarPanelButtonClicked;
    public int Index;
    public UISprite heroSprite;
    public UISprite KeySprite;
    public UILabel KeyLabel;
    public Game_Avatar_HealthBar Avatar_HealthBar;
    public UISprite DeathSprite;
    public UISprite Background;
    public UnityEngine.GameObject SelectedGameObject;
    /// <summary>
    /// Set only by ShowAvatarShortcutHotKeys; until then shortcut-change events compare against the
    /// enum's default value.
    /// </summary>
    private KeyboardShortcuts _keyboardShortcut;
    private CharacterBehaviour _currentCharacterBehaviour;
    private LegendaryTeam _lt;
    private GameController _gameController;
    /// <summary>
    /// True from drag start until finger up, so a plain tap does not move or target anything.
    /// </summary>
    private bool _isDragBegin;

    public int CharacterId { get; set; }

    void Awake()
    {
        _lt = LegendaryTeam.Instance;
        _gameController = _lt.GameController; 
    }

    void OnEnable()
    {
        gameObject.SetActive(true);
        KeyboardController.ShortcutKeyChanged += KeyboardController_ShortcutKeyChanged;

        // The count check keeps Index inside the party list; an empty party entry gets the same
        // treatment as a missing one.
        if (_lt.HeroesOnParty.Count > Index && _lt.HeroesOnParty[Index] != null)
        {
            _currentCharacterBehaviour = _lt.Characters[_lt.HeroesOnParty[Index].CharacterId];
            CharacterId = _currentCharacterBehaviour.CharacterId;
            // The portrait comes from the lower-cased object name, for example an object named
            // "Knight" gives "head-knight".
            heroSprite.spriteName = "head-" + _currentCharacterBehaviour.name.ToLowerInvariant();
            Avatar_HealthBar.HealthBarOpen();
            Avatar_HealthBar.UpdateHealthValue(_currentCharacterBehaviour.HealthScript.GetCharacterHealthRatio());
            _gameController.PartyMemberDead += GameController_PartyMemberDead;
            transform.GetComponent<UnityEngine.BoxCollider>().enabled = true;
            ChangeHeroSpriteToDeadIcon(false);

        }
        else
        {
            heroSprite.spriteName = "icon-avatar-empty";
            Avatar_HealthBar.HealthBarClose();
            // A slot with no hero switches its own GameObject off.
            gameObject.SetActive(false);
        }
        // A hero who is in the party but not in MyTeam, for example one who died earlier, is shown
        // as dead with no health bar.
        if (_currentCharacterBehaviour != null && !_gameController.MyTeam.Contains(_currentCharacterBehaviour))
        {
            ChangeHeroSpriteToDeadIcon(true);
            Avatar_HealthBar.HealthBarClose();
        }
    }

    void OnDisable()
    {
        _gameController.PartyMemberDead -= GameController_PartyMemberDead;
        KeyboardController.ShortcutKeyChanged -= KeyboardController_ShortcutKeyChanged;
    }

    void KeyboardController_ShortcutKeyChanged(KeyboardShortcuts shortcut, UnityEngine.KeyCode keyCode)
    {
        if (shortcut == _keyboardShortcut)
        {
            KeyLabel.text = KeyboardController.GetShortcutKeyShortName(shortcut);
        }
    }

    private void GameController_PartyMemberDead(CharacterBehaviour characterBehaviour)
    {
        // Heroes are matched by object name, not by reference.
        if (characterBehaviour.name == _currentCharacterBehaviour.name)
        {
            transform.GetComponent<UnityEngine.BoxCollider>().enabled = false;
            KeySprite.gameObject.SetActive(false);
            KeyLabel.gameObject.SetActive(false);
            Avatar_HealthBar.HealthBarClose();
            ChangeHeroSpriteToDeadIcon(true);
        }
    }

    private void ChangeHeroSpriteToDeadIcon(bool activate)
    {
        DeathSprite.gameObject.SetActive(activate);
        Background.gameObject.SetActive(activate);
    }

    void OnPress()
    {
        // Presses on heroes who are not on the team are ignored, which also covers dead or empty
        // slots.
        if (!_gameController.MyTeam.Contains(_currentCharacterBehaviour)) return;
        // Because && binds tighter than ||, this returns when the game is paused outside the
        // MoveCharacter tutorial step, or whenever another slot's press is still in progress.
        if (LegendaryTeam.Instance.CurrentTutorialStep != TutorialSteps.MoveCharacter && _gameController.GameIsPaused || _gameController.GameAvatarPanelController.IsInTransaction)
            return;

        _gameController.SelectedCharacter = _currentCharacterBehaviour;
        _gameController.GameAvatarPanelController.IsInTransaction = true;

        // Hooked per press and removed in Avatar_OnFingerUp, so each press adds exactly one pair
        // of handlers.
        VallarixGestureManager.OnDragBegin += Avatar_OnDragBegin;
        VallarixGestureManager.OnFingerUp += Avatar_OnFingerUp;
    }

    private void Avatar_OnDragBegin(UnityEngine.Vector2 fingerPos, UnityEngine.Vector2 startPos)
    {
        _isDragBegin = true;
        _gameController.VallarixGestureManager_OnDragBegin(fingerPos, startPos);
        // The drag-move handler is added only once a drag starts, which is why finger up removes
        // it only when _isDragBegin is set.
        VallarixGestureManager.OnDragMove += _gameController.VallarixGestureManager_OnDragMove;
    }

    private void Avatar_OnFingerUp(UnityEngine.Vector2 fingerPos)
    {
        VallarixGestureManager.OnDragBegin -= Avatar_OnDragBegin;
        VallarixGestureManager.OnFingerUp -= Avatar_OnFingerUp;
        if (_isDragBegin)
        {
            VallarixGestureManager.OnDragMove -= _gameController.VallarixGestureManager_OnDragMove;
            _lt.GameController.MoveOrTargetCharacter();
        }
        _isDragBegin = false;
        // Clearing the shared flag lets the next press on any slot go through.
        _gameController.GameAvatarPanelController.IsInTransaction = false;
    }

    public void ShowAvatarShortcutHotKeys(int index)
    {
        // Index 0 maps to "Hero1", parsed without regard to case; Enum.Parse throws if no member
        // with that name exists.
        _keyboardShortcut = (KeyboardShortcuts)Enum.Parse(typeof(KeyboardShortcuts), string.Format("Hero{0}", (index + 1)),true);
        KeyLabel.text = KeyboardController.GetShortcutKeyShortName(_keyboardShortcut);
        KeySprite.gameObject.SetActive(true);
        KeyLabel.gameObject.SetActive(true);
    }

    private void DisableShortcutKeys()
    {
        KeySprite.gameObject.SetActive(false);
        KeyLabel.gameObject.SetActive(false);
    }

    void FireAvatarButtonClicked()
    {
        if (GameAvatarPanelButtonClicked != null) GameAvatarPanelButtonClicked();
    }

    public void UpdateSelectedBackground()
    {
        // Shows the highlight only on the slot whose hero is the game controller's selected
        // character.
        SelectedGameObject.SetActive(_gameController.SelectedCharacter == _currentCharacterBehaviour);
    }
}
