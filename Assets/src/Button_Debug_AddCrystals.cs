/*
 * Grants 100000 crystals. The local value and the currency panel update first, then the change is
 * saved locally offline or sent to the server online.
 */
using UnityEngine;

public class Button_Debug_AddCrystals : MonoBehaviour {
	
	// Below method is called when button clicked
	public void OnClick () {
		LegendaryTeam.Instance.UserData.Crystal += 100000;
		LegendaryTeam.Instance.CommonUIController.ReloadCurrencyPanel (CurrencyPanelAnimationTypes.NoAnimation, true);
		LegendaryTeam.Instance.InformationScreenController.InitializeInformationScreen (InformationScreenTypes.Error, "Tarýk sana 10 crystal yeter!!!!!!!!!!!!!!!!!!!");
		if (LegendaryTeam.Instance.Game is OfflineMode) {
			((OfflineMode)LegendaryTeam.Instance.Game).SerializeUserData ();
		} else {
			// The amount goes in the second argument, while the gold button passes its amount in
			// the first.
			PhotonGameClient.Instance.PostDebugAddResourcesRequest (0, 100000);
		}
	}
}
