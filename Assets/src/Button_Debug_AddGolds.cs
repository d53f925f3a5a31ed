/*
 * Grants 100000 gold and refreshes the currency panel without animation, then saves locally
 * offline or sends the amount to the server online.
 */
using UnityEngine;

public class Button_Debug_AddGolds : MonoBehaviour {
	
	// Below method is called when button clicked
	public void OnClick () {
		LegendaryTeam.Instance.UserData.Gold += 100000;
		LegendaryTeam.Instance.CommonUIController.ReloadCurrencyPanel (CurrencyPanelAnimationTypes.NoAnimation, true);
		LegendaryTeam.Instance.InformationScreenController.InitializeInformationScreen (InformationScreenTypes.Error, "Tarýk sana 10 gold yeter!!!!!!!!!!!!!!!!!!!");
		if (LegendaryTeam.Instance.Game is OfflineMode) {
			((OfflineMode)LegendaryTeam.Instance.Game).SerializeUserData ();
		} else {
			// Gold is the first argument here, with zero in the second.
			PhotonGameClient.Instance.PostDebugAddResourcesRequest (100000, 0);
		}
	}
}
