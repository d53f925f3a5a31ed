/*
 * Handles clicks with an empty method, so the button has no effect.
 */
using UnityEngine;

public class Button_Debug_GameCenter : MonoBehaviour {

	private void OnClick () {
	}
}
