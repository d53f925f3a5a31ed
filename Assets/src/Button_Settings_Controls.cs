/*
 * On click, fires the button-press event and opens the controls child window, keeping the current
 * resource bars.
 */
using Assets.Scripts.GUI.Window;
using UnityEngine;

public class Button_Settings_Controls : MonoBehaviour {

	
    void OnClick()
    {
        LegendaryTeam.Instance.CommonUIController.FireGuiButtonPressed();
        WindowController.Instance.OpenChildWindow(WindowIdentifiers.Controls, false, true, VisibleResourceBars.Current);
    }

}
