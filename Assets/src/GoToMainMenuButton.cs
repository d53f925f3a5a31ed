/*
 * Unity component with a public OnClick handler whose body runs no statements.
 */
using UnityEngine;

public class GoToMainMenuButton : MonoBehaviour {
	public void OnClick()
      {

	}
}
