/*
 * Click handler that runs the settings window's log-out operations.
 */
using AnimationOrTween;
using UnityEngine;

public class SettingsMenu_Button_Logout : MonoBehaviour
{
    public void OnClick()
    {
        LegendaryTeam.Instance.MainMenuController.SettingsWindow.LogOutOperations();
    }
}
