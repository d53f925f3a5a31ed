/*
 * After the GUI-button event, starts the recipient name lookup on the compose controller.
 */
using UnityEngine;

public class ComposeMessage_ButtonCheckUser : MonoBehaviour
{
    void OnClick()
    {
        LegendaryTeam.Instance.CommonUIController.FireGuiButtonPressed();
        LegendaryTeam.Instance.CommonUIController.InboxController.ComposeMessageController.CheckUserExist();
    }
}
