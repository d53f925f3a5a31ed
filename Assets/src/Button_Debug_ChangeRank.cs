/*
 * Opens the debug rank-change window as a child window, keeping the current resource bars.
 */
using UnityEngine;
using Assets.Scripts.GUI.Window;

public class Button_Debug_ChangeRank : MonoBehaviour {

	private void OnClick () {
		WindowController.Instance.OpenChildWindow (WindowIdentifiers.DebugChangeRank, false,true, VisibleResourceBars.Current);
	}
}
