/*
 * Fires the GUI-button event, then runs the compose controller's field checks and sending.
 */
using UnityEngine;

public class InboxController_SendMessage : MonoBehaviour
{
    void OnClick()
    {
        LegendaryTeam.Instance.CommonUIController.FireGuiButtonPressed();
        LegendaryTeam.Instance.CommonUIController.InboxController.ComposeMessageController.SendMailButtonClicked();
    }
}
