/*
 * Click handler that fires the button-press event, then asks the vault controller to upgrade
 * again.
 */
using UnityEngine;

public class Button_Vault_UpgradeAgain : MonoBehaviour {

	#region CLICK
	void OnClick()
	{
        LegendaryTeam.Instance.CommonUIController.FireGuiButtonPressed();
        LegendaryTeam.Instance.VaultController.UpgradeAgain();
    }
	#endregion
}
