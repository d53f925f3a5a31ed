/*
 * On click, closes the keyboard binding controls child window and leaves resource bar visibility
 * on automatic.
 */
using Assets.Scripts.GUI.Window;
using UnityEngine;

public class Button_KeyboardControls_CloseWindow : MonoBehaviour
{
	private void OnClick()
	{
		WindowController.Instance.CloseChildWindow(WindowIdentifiers.KeyboardBindingControls, VisibleResourceBars.Automatic);
	}
}
