/*
 * Main-menu button that starts hidden and, when clicked, runs LegendaryTeam's full-screen
 * operations, then has it arrange this button's sprite.
 */
using UnityEngine;

public class Button_MainMenu_EnterExitFullScreen : MonoBehaviour {

	public UISprite Sprite;

	public Button_MainMenu_EnterExitFullScreen () {}
	
	void Awake(){
		// Hidden as soon as it loads, so it cannot be clicked until something reactivates it.
		gameObject.SetActive (false);
	}

	void OnEnable () {
	
	}

	void OnClick () {
		LegendaryTeam.Instance.FullScreenOperations ();
		LegendaryTeam.Instance.ArrangeFullScreenSprite (Sprite, null, FullScreenButtonLocations.MainMenu);
	}

}
