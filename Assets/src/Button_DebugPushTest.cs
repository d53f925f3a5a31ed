/*
 * On click asks the game client to post a push test, and does nothing when no client instance
 * exists.
 */
using UnityEngine;

public class Button_DebugPushTest : MonoBehaviour {

	private void OnClick () {
		if (PhotonGameClient.Instance != null) {
			PhotonGameClient.Instance.PostPushTest ();
		}
	}
}
