/*
 * Fires the GUI-button event, then passes the click to OthersProfile's send-message handler.
 */
using UnityEngine;

public class OpenComposeMessageWindow : MonoBehaviour
{
    void OnClick()
    {
        LegendaryTeam.Instance.CommonUIController.FireGuiButtonPressed();
        LegendaryTeam.Instance.OthersProfile.ButtonSendMessageClicked();
    }
}
