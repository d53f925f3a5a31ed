/*
 * On click, toggles notifications by passing the inverse of the current enabled flag, with an
 * empty string, to the settings window.
 */
using LegendaryLibrary.Models.General;
using UnityEngine;

public class Button_Settings_NotificationOperations : MonoBehaviour {

    #region Event & RPC Functions

    void OnClick()
    {
        LegendaryTeam.Instance.MainMenuController.SettingsWindow.NotificationsOperations(!LegendaryTeam.Instance.IsNotificationsEnable, string.Empty);
    }

    #endregion
}
