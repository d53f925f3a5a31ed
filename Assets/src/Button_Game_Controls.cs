/*
 * On click, fires the GUI button event and opens the keyboard shortcuts window as a child window.
 */
using Assets.Scripts.GUI;
using Assets.Scripts.GUI.Window;
using Debug = UnityEngine.Debug;

public class Button_Game_Controls : UnityEngine.MonoBehaviour 
{
    private void OnClick()
    {
        LegendaryTeam.Instance.CommonUIController.FireGuiButtonPressed();
        WindowController.Instance.OpenChildWindow(WindowIdentifiers.KeyboardShortcutsWindow);
    }
}
