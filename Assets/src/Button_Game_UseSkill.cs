/*
 * Drives one in-battle skill button. Assigning SlotSkill loads the character's atlas and icon, and
 * a click hands the button to the game controller to use the skill. While enabled it listens for
 * the skill-used event; when the event matches its own skill, a coroutine counts the cooldown down
 * on a label and a radial fill, then plays a short shine.
 */
using System.Collections;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Models.General.CharacterData;
using UnityEngine;
using ExitGames.Client.Photon;

// Category  : GUI Event
// Script Name : Button_Game_UseSkill
public class Button_Game_UseSkill : MonoBehaviour
{
    #region Properties

    public UISprite IconSprite;
    public UISprite CoolDownSprite;

    public Transform SkillLayerTransform;
    public UILabel RemainingCoolDownLabel;
    public UISprite ShiningSprite;
    public Animator ShiningAnimation;

    public UILabel SkillShortcutLabel;
    public UISprite SkillShortcutSprite;
    public KeyboardShortcuts KeyboardShortcut;

    /// <summary>
    /// Whole seconds left, truncated; the label shows this value plus one.
    /// </summary>
    private int _remainingCoolDown;


    private LegendarySkill _slotSkill;

    /// <summary>
    /// The slot skill of the skill button.
    /// </summary>
    public LegendarySkill SlotSkill
    {
        get
        {
            return _slotSkill;
        }
        // Resets the button to its ready look; a skill that is still cooling down restarts the
        // counter at once. A null value throws at the atlas lookup.
        set
        {
            _slotSkill = value;
            SkillLayerTransform.gameObject.layer = LayerMask.NameToLayer("Skill");

            var atlas = LegendaryTeam.Instance.FindAndReturnCharacterAtlas(_slotSkill.Character.Character.CharacterType);
            CoolDownSprite.atlas = atlas;
            IconSprite.atlas = atlas;

            CoolDownSprite.gameObject.SetActive(false);
            RemainingCoolDownLabel.gameObject.SetActive(false);
            ShiningSprite.gameObject.SetActive(false);

            IconSprite.spriteName = _slotSkill.SkillInfo.Name;

            if (_slotSkill.RemainingCooldown > 0)
            {
                StartCoroutine(CooldownCounter());
            }
        }
    }
    #endregion

    #region Unity Functions
    private void OnEnable()
    {
        LegendaryTeam.Instance.Game.UseSkillCompleted += Game_UseSkillCompleted;
    }

    private void OnDisable()
    {
        LegendaryTeam.Instance.Game.UseSkillCompleted -= Game_UseSkillCompleted;
        KeyboardController.ShortcutKeyChanged -= KeyboardController_ShortcutKeyChanged;
    }

    #endregion

    #region Events

    /// <summary>
    /// Shows the short key name for this button's shortcut and keeps it current; the subscription
    /// is removed in OnDisable.
    /// </summary>
    private void ShowSkillButtonShortcutHotKey()
    {
        SkillShortcutLabel.text = KeyboardController.GetShortcutKeyShortName(KeyboardShortcut);
        SkillShortcutSprite.gameObject.SetActive(true);
        SkillShortcutLabel.gameObject.SetActive(true);

        KeyboardController.ShortcutKeyChanged += KeyboardController_ShortcutKeyChanged;
    }

    private void KeyboardController_ShortcutKeyChanged(KeyboardShortcuts shortcut, KeyCode keyCode)
    {
        KeyboardShortcut = shortcut;
        SkillShortcutLabel.text = KeyboardController.GetShortcutKeyShortName(shortcut);
    }

    public void OnClick()
    {
        // Ignores clicks while this object or any parent is inactive.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        LegendaryTeam.Instance.GameController.UseSkill(this);
    }


    /// <summary>
    /// The event carries the character type and skill ID; only the button whose skill was used
    /// reacts.
    /// </summary>
    private void Game_UseSkillCompleted(bool isSuccessfull, CharacterTypes characterType, int skillId)
    {
        // Ignores failed uses and uses of another character or another skill.
        if (!isSuccessfull || characterType != SlotSkill.Character.Character.CharacterType || skillId != SlotSkill.SkillInfo.SkillId)
        {
            return;
        }

        CoolDownSprite.gameObject.SetActive(true);
        RemainingCoolDownLabel.gameObject.SetActive(true);
        // Starts full so the overlay shows no gap before the coroutine's first frame.
        CoolDownSprite.fillAmount = 1f;

        StartCoroutine(CooldownCounter());
    }

    #endregion

    #region Methods

    private IEnumerator CooldownCounter()
    {
        CoolDownSprite.gameObject.SetActive(true);
        RemainingCoolDownLabel.gameObject.SetActive(true);
        ShiningSprite.gameObject.SetActive(false);

        // Polls once per physics step until the skill reports no cooldown left.
        while (SlotSkill.RemainingCooldown > 0)
        {
            _remainingCoolDown = (int)SlotSkill.RemainingCooldown;
            // Example: 2.4 s left truncates to 2 and shows "3"; 0.5 s left shows "1".
            RemainingCoolDownLabel.text = (_remainingCoolDown + 1).ToString();

            // Fraction of the cooldown remaining; for example, 2.4 s left of a 6 s cooldown gives
            // a fill of 0.4.
            CoolDownSprite.fillAmount = SlotSkill.RemainingCooldown / SlotSkill.SkillInfo.CooldownTime;

            yield return new WaitForFixedUpdate();
        }

        CoolDownSprite.gameObject.SetActive(false);
        RemainingCoolDownLabel.gameObject.SetActive(false);
        StartCoroutine(Shining());
    }

    private IEnumerator Shining()
    {
        // The sprite is toggled one fixed update later through DoAfterFixedUpdate, while the
        // animator object toggles at once; both stay on for about 1.3 seconds.
        LegendaryTeam.Instance.DoAfterFixedUpdate(() => ShiningSprite.gameObject.SetActive(true));
        ShiningAnimation.gameObject.SetActive(true);

        yield return new WaitForSeconds(1.3f);
        LegendaryTeam.Instance.DoAfterFixedUpdate(() => ShiningSprite.gameObject.SetActive(false));
        ShiningAnimation.gameObject.SetActive(false);
    }

    #endregion
}
