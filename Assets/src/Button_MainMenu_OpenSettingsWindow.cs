/*
 * Opens the settings child window on click, with no resource bars visible.
 */
using UnityEngine;

using Assets.Scripts.GUI.Window;

public class Button_MainMenu_OpenSettingsWindow : MonoBehaviour
{
    private void OnClick()
    {
        WindowController.Instance.OpenChildWindow(WindowIdentifiers.SettingsWindow, true, true, VisibleResourceBars.None);
    }
}
