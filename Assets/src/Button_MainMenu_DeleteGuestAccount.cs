/*
 * On click, asks the main menu's settings window to delete the account.
 */
using Assets.Scripts.GUI.Window;
using UnityEngine;

public class Button_MainMenu_DeleteGuestAccount : MonoBehaviour
{
    void OnClick()
    {
        LegendaryTeam.Instance.MainMenuController.SettingsWindow.DeleteAccount();
    }
}
