/*
 * On click calls the left slide box controller's button-click handler.
 */
using UnityEngine;

public class Button_LeftSlideWindow_Close : MonoBehaviour {

	private void OnClick () {
		LegendaryTeam.Instance.MainMenuLeftSlideBoxController.LeftSlideBoxButtonClick ();
	}
}
