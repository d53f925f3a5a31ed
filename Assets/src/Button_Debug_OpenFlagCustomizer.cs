/*
 * Opens the flag customization window as a child window with no resource bars shown.
 */
using Assets.Scripts.GUI.Window;
using UnityEngine;

public class Button_Debug_OpenFlagCustomizer : MonoBehaviour {

	private void OnClick () {
		WindowController.Instance.OpenChildWindow (WindowIdentifiers.FlagCustomize, true, true, VisibleResourceBars.None);
	}
}
