/*
 * Clicking reads the avatar panel's current state and active avatar index. Unless vault operations
 * are disabled, it writes them back as the panel's state and target index and opens the Armory
 * window.
 */
using UnityEngine;

public class Button_Vault_GoArmory : MonoBehaviour
{
    private int _selectedHeroId;
    private AvatarPanelStates _currentAvatarPanelState;

    private void OnClick()
    {
        LegendaryTeam.Instance.CommonUIController.FireGuiButtonPressed();
        _currentAvatarPanelState = LegendaryTeam.Instance.CommonUIController.AvatarPanelController.CurrentAvatarPanelState;
        _selectedHeroId = LegendaryTeam.Instance.CommonUIController.AvatarPanelController.ActiveAvatarIndex;
        // The notification fires and the two fields are captured even when vault operations are
        // disabled; only the write-back and the window change are skipped.
        if (LegendaryTeam.Instance.VaultController.DisableVaultOperations)
        {
            return;
        }
        LegendaryTeam.Instance.CommonUIController.AvatarPanelController.CurrentAvatarPanelState = _currentAvatarPanelState;
        LegendaryTeam.Instance.CommonUIController.AvatarPanelController.TargetAvatarIndex = _selectedHeroId;
        LegendaryTeam.Instance.OpenWindow(LegendaryTeamWindows.Armory, false);
    }
}
