/*
 * On click asks the game client to post an add-activity request, skipped when there is no client
 * instance.
 */
using UnityEngine;

public class Button_Debug_AddActivity : MonoBehaviour {

	private void OnClick () {
		if (PhotonGameClient.Instance != null) {
			PhotonGameClient.Instance.PostAddActivityRequest ();
		}
	}
}
