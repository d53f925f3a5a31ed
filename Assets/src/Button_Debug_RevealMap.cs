/*
 * Sets recorded map progress to a fixed map id in hard mode, then saves it locally offline or
 * sends a request to the server online.
 */
using UnityEngine;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Models.General.MapData;

public class Button_Debug_RevealMap : MonoBehaviour {

	public void OnClick () {
		// Unlocks maps up to id 25 in hard mode.
		LegendaryTeam.Instance.UserData.MaxAchievedMapId = 25;
		LegendaryTeam.Instance.UserData.MaxAchievedMapMode = MapModes.Hard;
		if (LegendaryTeam.Instance.Game is OfflineMode) {
			((OfflineMode)LegendaryTeam.Instance.Game).SerializeUserData ();
		} else {
			// Online, the local values are already changed, and no reply is awaited here.
			PhotonGameClient.Instance.PostDebugRevealMapsRequest ();
		}
	}
}
