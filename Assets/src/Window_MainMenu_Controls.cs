/*
 * Keeps three user game options (tap to attack, quick heal, avatar panel) in step with three
 * UIToggle controls. OnEnable copies the stored values into the toggles, then attaches change
 * handlers. Each handler writes its toggle back into the shared user data and marks the settings
 * as changed. OnDisable detaches the handlers and saves the user settings once, only if something
 * changed while the panel was enabled.
 */
using System.Collections.Generic;
using UnityEngine;

public class Window_MainMenu_Controls : MonoBehaviour {

    /// Members
    #region Members

    public Transform FacebookControlsMenuTransform;
    public Transform MobileControlsMenuTransform;
    public Transform TogglesTransform;
    public UIToggle TapToAttackToggle;
    public UIToggle QuickHealToggle;
    public UIToggle AvatarPanelToggle;

    /// <summary>
    /// Change flag: cleared in OnEnable, set by any toggle callback and read in OnDisable, so each
    /// enabled period ends in at most one save.
    /// </summary>
    private bool _shouldSendRequestForUserSettings;

    /// <summary>
    /// Local positions for the toggle group. Awake uses only the mobile one.
    /// </summary>
    private Vector2 TogglesMobilePosition = new Vector2(36f, 9f);
    private Vector2 TogglesFacebookPosition = new Vector2(36f, -214f);

    #endregion Members
    /// MonoBehaviour Methods
    #region MonoBehaviour Methods

    private void OnEnable()
    {
        // The toggles are filled before the handlers are attached, so these assignments cannot
        // reach the callbacks below or mark the settings as changed.
        TapToAttackToggle.value = LegendaryTeam.Instance.UserData.GameOptions[LegendaryLibrary.Models.Documents.User.UserGameOptions.TapToAttack];
        QuickHealToggle.value = LegendaryTeam.Instance.UserData.GameOptions[LegendaryLibrary.Models.Documents.User.UserGameOptions.QuickHeal];
        AvatarPanelToggle.value = LegendaryTeam.Instance.UserData.GameOptions[LegendaryLibrary.Models.Documents.User.UserGameOptions.AvatarPanel];

        EventDelegate.Add(TapToAttackToggle.onChange, TapToAttackToggleChanged);
        EventDelegate.Add(QuickHealToggle.onChange, QuickHealToggleChanged);
        EventDelegate.Add(AvatarPanelToggle.onChange, AvatarPanelToggleChanged);

        _shouldSendRequestForUserSettings = false;
    }

    private void OnDisable()
    {
        // Removal pairs with the Add calls in OnEnable, so enabling the panel again does not leave
        // extra handlers attached.
        EventDelegate.Remove(TapToAttackToggle.onChange, TapToAttackToggleChanged);
        EventDelegate.Remove(QuickHealToggle.onChange, QuickHealToggleChanged);
        EventDelegate.Remove(AvatarPanelToggle.onChange, AvatarPanelToggleChanged);

        // Switching a toggle and then switching it back still counts as a change and triggers a
        // save.
        if (_shouldSendRequestForUserSettings)
        {
            LegendaryTeam.Instance.SaveUserDataSettings();
        }
    }

    private void Awake()
    {
        // Awake runs before the first OnEnable. It always picks the mobile layout and moves the
        // toggles to match it.
        FacebookControlsMenuTransform.gameObject.SetActive(false);
        MobileControlsMenuTransform.gameObject.SetActive(true);

        TogglesTransform.localPosition = TogglesMobilePosition;
    }
    #endregion MonoBehaviour Methods
    /// Callbacks
    #region Callbacks

    private void TapToAttackToggleChanged()
    {
        LegendaryTeam.Instance.UserData.GameOptions[LegendaryLibrary.Models.Documents.User.UserGameOptions.TapToAttack] = TapToAttackToggle.value;
        _shouldSendRequestForUserSettings = true;
    }

    private void QuickHealToggleChanged()
    {
        LegendaryTeam.Instance.UserData.GameOptions[LegendaryLibrary.Models.Documents.User.UserGameOptions.QuickHeal] = QuickHealToggle.value;
        _shouldSendRequestForUserSettings = true;
    }

    private void AvatarPanelToggleChanged()
    {
        LegendaryTeam.Instance.UserData.GameOptions[LegendaryLibrary.Models.Documents.User.UserGameOptions.AvatarPanel] = AvatarPanelToggle.value;
        // Only the avatar option takes effect at once, through the game controller. The other two
        // options are only stored.
        LegendaryTeam.Instance.GameController.GameAvatarPanelController.OpenCloseAvatarPanel(AvatarPanelToggle.value);
        _shouldSendRequestForUserSettings = true;
    }

    #endregion Callbacks
}
