/*
 * Holds the game's keyboard bindings in static dictionaries and acts on them each frame. Awake
 * builds the default bindings, replaces each with the value saved in PlayerPrefs under the
 * shortcut's name if there is one, and fills the table of short display names; the static getters
 * and setters depend on Awake having run first. SetKeyboardShortcut and RemoveKeyboardShortcut
 * save the change and raise ShortcutKeyChanged. Update handles Escape in any window and, only
 * during an unpaused game cycle in the game window, turns the bound keys into hero selection,
 * skill-button clicks, hero cycling and right-click movement.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Action = System.Action;

public class KeyboardController : MonoBehaviour
{
    /// <summary>
    /// Raised only by SetKeyboardShortcut, and only when the bound key actually changes.
    /// </summary>
    public static event Action<KeyboardShortcuts, KeyCode> ShortcutKeyChanged;
    /// <summary>
    /// This static field shares its name with the enum type, which is why the enum is written as
    /// global::KeyboardShortcuts inside this class.
    /// </summary>
    public static Dictionary<KeyboardShortcuts, KeyCode> KeyboardShortcuts;
    public LegendaryTeam LT { get; set; }
    /// <summary>
    /// Besides giving defaults, its keys decide which shortcuts Awake loads at all.
    /// </summary>
    private Dictionary<KeyboardShortcuts, KeyCode> _defaultKeyboardShortcuts;

    /// <summary>
    /// Keys missing here fall back to the KeyCode name in GetShortcutKeyShortName.
    /// </summary>
    private static Dictionary<KeyCode, String> _keyShortNamesDictionary;

    public static KeyCode GetKeyCode(KeyboardShortcuts shortcut)
    {
        // The Dictionary indexer throws if the shortcut was never loaded in Awake.
        return KeyboardShortcuts[shortcut];
    }

    /// <summary>
    /// The preference is written directly because SetKeyboardShortcut returns early without saving
    /// when the shortcut is already None.
    /// </summary>
    public static void RemoveKeyboardShortcut(KeyboardShortcuts shortcut)
    {
        PlayerPrefs.SetString(shortcut.ToString(), KeyCode.None.ToString());
        SetKeyboardShortcut(shortcut, KeyCode.None);
    }

    /// <summary>
    /// For example Alpha1 shows as "1", while a key absent from the table, such as F1, shows as
    /// "F1".
    /// </summary>
    public static string GetShortcutKeyShortName(KeyboardShortcuts keyboardShortcut)
    {
        if (_keyShortNamesDictionary.ContainsKey(GetKeyCode(keyboardShortcut)))
        {
            return _keyShortNamesDictionary[GetKeyCode(keyboardShortcut)];
        }

        return GetKeyCode(keyboardShortcut).ToString();
    }

    public static void SetKeyboardShortcut(KeyboardShortcuts shortcut, KeyCode keyCode)
    {
        // Returning on an unchanged key skips both the save and the event.
        if (KeyboardShortcuts[shortcut] == keyCode)
            return;

        KeyboardShortcuts[shortcut] = keyCode;
        // Stored as the enum name so Awake can read it back with Enum.Parse.
        PlayerPrefs.SetString(shortcut.ToString(), keyCode.ToString());
        if (ShortcutKeyChanged != null)
            ShortcutKeyChanged(shortcut, keyCode);
    }

    private void Awake()
    {
        LT = LegendaryTeam.Instance;

        _defaultKeyboardShortcuts = new Dictionary<KeyboardShortcuts, KeyCode>
        {
            {global::KeyboardShortcuts.Hero1, KeyCode.Alpha1},
            {global::KeyboardShortcuts.Hero2, KeyCode.Alpha2},
            {global::KeyboardShortcuts.Hero3, KeyCode.Alpha3},
            {global::KeyboardShortcuts.Hero4, KeyCode.Alpha4},
            {global::KeyboardShortcuts.NextHero, KeyCode.Tab},
            {global::KeyboardShortcuts.Skill1, KeyCode.Q},
            {global::KeyboardShortcuts.Skill2, KeyCode.W},
            {global::KeyboardShortcuts.Skill3, KeyCode.E},
            {global::KeyboardShortcuts.Skill4, KeyCode.R},
            {global::KeyboardShortcuts.Skill5, KeyCode.T}
        };

        KeyboardShortcuts = new Dictionary<KeyboardShortcuts, KeyCode>();
        foreach (var shortcut in _defaultKeyboardShortcuts)
        {
            KeyCode keyCode;
            // PlayerPrefs returns an empty string for a missing key, which selects the default
            // below.
            string keyCodeString = PlayerPrefs.GetString(shortcut.Key.ToString());
            if (String.IsNullOrEmpty(keyCodeString))
            {
                keyCode = _defaultKeyboardShortcuts[shortcut.Key];
            }
            else
            {
                // Enum.Parse throws if a saved string is not a KeyCode name.
                keyCode = (KeyCode)Enum.Parse(typeof(KeyCode), keyCodeString);
            }
            // Keys come from the default dictionary, so Add never sees a duplicate; each Awake
            // replaces the static dictionary with a new one.
            KeyboardShortcuts.Add(shortcut.Key, keyCode);
        }

        _keyShortNamesDictionary = new Dictionary<KeyCode, string>
        {
            {KeyCode.Alpha0, "0"},
            {KeyCode.Alpha1, "1"},
            {KeyCode.Alpha2, "2"},
            {KeyCode.Alpha3, "3"},
            {KeyCode.Alpha4, "4"},
            {KeyCode.Alpha5, "5"},
            {KeyCode.Alpha6, "6"},
            {KeyCode.Alpha7, "7"},
            {KeyCode.Alpha8, "8"},
            {KeyCode.Alpha9, "9"},
            {KeyCode.Keypad0, "N0"},
            {KeyCode.Keypad1, "N1"},
            {KeyCode.Keypad2, "N2"},
            {KeyCode.Keypad3, "N3"},
            {KeyCode.Keypad4, "N4"},
            {KeyCode.Keypad5, "N5"},
            {KeyCode.Keypad6, "N6"},
            {KeyCode.Keypad7, "N7"},
            {KeyCode.Keypad8, "N8"},
            {KeyCode.Keypad9, "N9"},
            {KeyCode.KeypadMultiply, "N*"},
            {KeyCode.KeypadMinus, "N-"},
            {KeyCode.KeypadPlus, "N+"},
            {KeyCode.KeypadDivide, "N/"},
            {KeyCode.KeypadPeriod, "N,"},
            {KeyCode.LeftShift, "LS"},
            {KeyCode.RightShift, "RS"},
            {KeyCode.LeftControl, "LC"},
            {KeyCode.RightControl, "RC"},
            {KeyCode.LeftAlt, "LA"},
            {KeyCode.RightAlt, "RA"},
            {KeyCode.BackQuote, ".\""},
            {KeyCode.Comma, ","},
            {KeyCode.Backspace, "BS"},
            {KeyCode.Minus, "-"},
            {KeyCode.Plus, "+"},
            {KeyCode.Period, "."},
            {KeyCode.Space, "SP"},
            {KeyCode.Semicolon, ";"},
            {KeyCode.Backslash, "\\"},
            {KeyCode.Colon, ":"},
            {KeyCode.LeftBracket, "["},
            {KeyCode.RightBracket, "]"},
            {KeyCode.Quote, "'"},
            {KeyCode.DoubleQuote, "''"},
            {KeyCode.Less, "<"},
            {KeyCode.Greater, ">"},
            {KeyCode.None, "NaN"}
        };

    }

    private void Update()
    {
        // Escape and the game's shortcuts are polled each frame.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape is checked before HandleKeyboardInput's guard, so it works outside the game
            // cycle and while paused.
            CloseWindow();
        }
        HandleKeyboardInput();
    }

    private void HandleKeyboardInput()
    {
        // Shortcuts are ignored unless the game window is showing, the mode is GameCycle and the
        // game is not paused.
        if (LT.CurrentWindow != LegendaryTeamWindows.Game || LT.GameController.CurrentGameMode != GameModes.GameCycle || LT.GameController.GameIsPaused)
            return;

        // Each binding is checked on its own, so several actions can fire in one frame if their
        // keys are pressed together.
        if (Input.GetKeyDown(KeyboardShortcuts[global::KeyboardShortcuts.Hero1]))
            SelectHero(1);

        if (Input.GetKeyDown(KeyboardShortcuts[global::KeyboardShortcuts.Hero2]))
            SelectHero(2);

        if (Input.GetKeyDown(KeyboardShortcuts[global::KeyboardShortcuts.Hero3]))
            SelectHero(3);

        if (Input.GetKeyDown(KeyboardShortcuts[global::KeyboardShortcuts.Hero4]))
            SelectHero(4);


        if (Input.GetKeyDown(KeyboardShortcuts[global::KeyboardShortcuts.Skill1]))
            UseSkill(1);

        if (Input.GetKeyDown(KeyboardShortcuts[global::KeyboardShortcuts.Skill2]))
            UseSkill(2);

        if (Input.GetKeyDown(KeyboardShortcuts[global::KeyboardShortcuts.Skill3]))
            UseSkill(3);

        if (Input.GetKeyDown(KeyboardShortcuts[global::KeyboardShortcuts.Skill4]))
            UseSkill(4);

        if (Input.GetKeyDown(KeyboardShortcuts[global::KeyboardShortcuts.Skill5]))
            UseSkill(5);


        if (Input.GetKeyDown(KeyboardShortcuts[global::KeyboardShortcuts.NextHero]))
            SwitchHero();


        // Mouse button 1 is the right button; the cursor position is passed on unchanged.
        if (Input.GetMouseButtonDown(1))
            LT.GameController.MoveOrAttackWithoutSwipe(Input.mousePosition);
    }

    private void SelectHero(int heroNum)
    {
        // The count test runs first and short-circuits, so a hero number beyond the party never
        // indexes HeroesOnParty; dead heroes cannot be selected.
        if (heroNum > LT.HeroesOnParty.Count || LT.Characters[LT.HeroesOnParty[heroNum - 1].CharacterId].CurrentStatus == CharacterStatus.Dead)
            return;

        Debug.Log("Select Hero " + heroNum);
        LT.GameController.SelectCharacter(LT.Characters[LT.HeroesOnParty[heroNum - 1].CharacterId]);
    }

    private void UseSkill(int skillNum)
    {
        // Skill numbers start at 1 and buttons at index 0; a button hidden in the hierarchy is not
        // clicked.
        if (!LT.GameController.SkillButtons[skillNum - 1].gameObject.activeInHierarchy)
            return;

        Debug.Log("Use Active Skill " + skillNum);
        LT.GameController.SkillButtons[skillNum - 1].OnClick();
    }

    private void SwitchHero()
    {
        Debug.Log("Switch between heroes");
        // The next one-based number wraps around the team size: with 3 members and the third
        // selected, IndexOf gives 2, plus 1 is 3, and 3 % 3 + 1 selects hero 1; with nothing
        // selected, 0 % 3 + 1 also gives hero 1.
        int selectedCharacterIndex = 0;
        if (LT.GameController.SelectedCharacter != null)
            selectedCharacterIndex = LT.GameController.MyTeam.IndexOf(LT.GameController.SelectedCharacter) + 1;
        SelectHero(selectedCharacterIndex % LT.GameController.MyTeam.Count + 1);
        return;
    }

    private void CloseWindow()
    {
        if (LT.TutorialController != null)
        {
            // Escape is ignored while any tutorial instruction, pointer, drag or arrow sprite is
            // showing, unless the current window is the enum's default value.
            if ((LT.CurrentWindow != default(LegendaryTeamWindows)) && (LT.TutorialController.TutorialInstructions.gameObject.activeInHierarchy || LT.TutorialController.PointerSprite.gameObject.activeInHierarchy || LT.TutorialController.DragSprite.gameObject.activeInHierarchy || LT.TutorialController.ArrowSprite.gameObject.activeInHierarchy))
            {
                return;
            }
        }

        LT.FireEscapeButtonPressed();
    }
}
