/*
 * Zeroes gold and crystals and refreshes the currency panel without animation. It then saves
 * locally offline or asks the server to reset resources online.
 */
using UnityEngine;
using LegendaryLibrary.Models.General.MapData;

public class Button_Debug_ResetResources : MonoBehaviour {
	public void OnClick () {
		LegendaryTeam.Instance.UserData.Gold = 0;
		LegendaryTeam.Instance.UserData.Crystal = 0;

		LegendaryTeam.Instance.CommonUIController.ReloadCurrencyPanel (CurrencyPanelAnimationTypes.NoAnimation, true);
		if (LegendaryTeam.Instance.Game is OfflineMode) {
			((OfflineMode)LegendaryTeam.Instance.Game).SerializeUserData ();
		} else {
			PhotonGameClient.Instance.PostDebugResetResourcesRequest ();
		}
	}
}
