/*
 * Opens the Vault window from the armory. It hands over the currently active hero as the target
 * avatar, so the vault opens on the same hero.
 */
using Assets.Scripts.GUI;
using UnityEngine;

public class Button_Armory_GoVault : LegendaryTeamButton
{
    private int _selectedHeroId;
    private AvatarPanelStates _currentAvatarPanelState;

    private void OnClick()
    {
        // An inactive button ignores the click entirely, before any GUI-press event fires.
        if (!IsActive)
        {
            return;
        }

        LegendaryTeam.Instance.CommonUIController.FireGuiButtonPressed();

        _currentAvatarPanelState = LegendaryTeam.Instance.CommonUIController.AvatarPanelController.CurrentAvatarPanelState;

        _selectedHeroId = (int)LegendaryTeam.Instance.CommonUIController.AvatarPanelController.ActiveAvatarIndex;
        LegendaryTeam.Instance.CommonUIController.AvatarPanelController.CurrentAvatarPanelState =
            _currentAvatarPanelState;
        LegendaryTeam.Instance.CommonUIController.AvatarPanelController.TargetAvatarIndex = _selectedHeroId;

        LegendaryTeam.Instance.OpenWindow(LegendaryTeamWindows.Vault, false);
    }
}
