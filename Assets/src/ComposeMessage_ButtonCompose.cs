/*
 * Opens the compose window with no recipient or subject, so the name field can be edited.
 */
using UnityEngine;

public class ComposeMessage_ButtonCompose : MonoBehaviour
{
    void OnClick()
    {
        LegendaryTeam.Instance.CommonUIController.FireGuiButtonPressed();
        LegendaryTeam.Instance.CommonUIController.InboxController.ComposeMessageController.Initialize();
    }
}
