/*
 * On click asks the game client to clear PvP logs, skipped when there is no client instance.
 */
using UnityEngine;

public class Button_Debug_ClearPvpLogs : MonoBehaviour {

	private void OnClick () {
		if (PhotonGameClient.Instance != null) {
			PhotonGameClient.Instance.PostClearPvpLogs ();
		}
	}
}
