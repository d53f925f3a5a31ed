/*
 * Fires the GUI-button event, then clears the compose form and resets its recipient fields.
 */
using UnityEngine;

public class ComposeMessage_ButtonCancel : MonoBehaviour
{

    void OnClick()
    {
        LegendaryTeam.Instance.CommonUIController.FireGuiButtonPressed();
        LegendaryTeam.Instance.CommonUIController.InboxController.ComposeMessageController.ClearData();
    }
}
