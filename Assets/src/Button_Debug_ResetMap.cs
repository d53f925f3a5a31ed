/*
 * Sets map progress back to map 0 in normal mode, then saves locally offline or asks the server to
 * reset progress online.
 */
using UnityEngine;
using LegendaryLibrary.Models.General.MapData;
using LegendaryLibrary.Models.General;

public class Button_Debug_ResetMap : MonoBehaviour {

	public void OnClick () {
		LegendaryTeam.Instance.UserData.MaxAchievedMapId = 0;
		LegendaryTeam.Instance.UserData.MaxAchievedMapMode = MapModes.Normal;
		if (LegendaryTeam.Instance.Game is OfflineMode) {
			((OfflineMode)LegendaryTeam.Instance.Game).SerializeUserData ();
		} else {
			PhotonGameClient.Instance.PostDebugResetMapProgressRequest ();
		}
	}
}
