/*
 * Adds one energy point. Offline it is written to the local save, and online the server is told.
 */
using UnityEngine;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Models.General.MapData;
using LegendaryLibrary;

public class Button_DebugAddEnergy : MonoBehaviour {

	// Below method is called when button clicked.
	public void OnClick () {
		if (LegendaryTeam.Instance.Game is OfflineMode) {
			LegendaryTeam.Instance.UserData.Energy++;
			((OfflineMode)LegendaryTeam.Instance.Game).SerializeUserData ();
		} else {
			// Online, the server is asked for a refill of 1 and the local value is raised to
			// match.
			PhotonGameClient.Instance.PostDebugRefillEnergyRequest (1);
			LegendaryTeam.Instance.UserData.Energy++;
		}
	}
}
