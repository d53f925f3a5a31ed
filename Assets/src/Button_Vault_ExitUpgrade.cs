/*
 * Click handler that fires the shared button-press event, then exits the vault upgrade.
 */
using UnityEngine;
public class Button_Vault_ExitUpgrade : MonoBehaviour {
	#region CLICK

	void OnClick()
	{
        LegendaryTeam.Instance.CommonUIController.FireGuiButtonPressed();
        LegendaryTeam.Instance.VaultController.ExitUpgrade();
	}
	#endregion
}
