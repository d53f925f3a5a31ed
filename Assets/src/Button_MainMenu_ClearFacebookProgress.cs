/*
 * On click, asks the main menu's settings window to clear progress.
 */
using Assets.Scripts.GUI.Window;
using UnityEngine;

public class Button_MainMenu_ClearFacebookProgress : MonoBehaviour
{
    void OnClick()
    {
        LegendaryTeam.Instance.MainMenuController.SettingsWindow.ClearProgress();
    }
}
