/*
 * Deletes the stored tutorial.json preference and shows a notice panel, loaded from Resources,
 * under the main camera.
 */
using UnityEngine;

public class Button_Debug_ResetTutorial : MonoBehaviour {

	public void OnClick () {
		PlayerPrefs.DeleteKey ("tutorial.json");
		GameObject tutorialResettedPanel = (GameObject)GameObject.Instantiate (Resources.Load ("GUI/TutorialReset"));
		tutorialResettedPanel.transform.parent = Camera.main.transform;
		// Setting the parent keeps world scale by changing local scale, so local scale is reset to
		// one.
		tutorialResettedPanel.transform.localScale = Vector3.one;
	}
}
