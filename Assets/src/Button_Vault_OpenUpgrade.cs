/*
 * Click handler that fires the button-press event, then opens the upgrade selection child window
 * with the current resource bars.
 */
using UnityEngine;

using Assets.Scripts.GUI.Window;

public class Button_Vault_OpenUpgrade : MonoBehaviour {
	void OnClick()
	{
        LegendaryTeam.Instance.CommonUIController.FireGuiButtonPressed();
        WindowController.Instance.OpenChildWindow(WindowIdentifiers.Vault_UpgradeSelection, false, true, VisibleResourceBars.Current);
	}
}
