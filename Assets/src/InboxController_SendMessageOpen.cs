/*
 * Opens the compose window as a reply, using the inbox item's ProfileSummary and its subject label
 * text, which InitializeMessage prefixes with "Re:".
 */
using UnityEngine;

public class InboxController_SendMessageOpen : MonoBehaviour
{
    void OnClick()
    {
        LegendaryTeam.Instance.CommonUIController.InboxController.ComposeMessageController.Initialize(
            LegendaryTeam.Instance.CommonUIController.InboxController.InboxMessageScrollViewItem.ProfileSummary, 
            LegendaryTeam.Instance.CommonUIController.InboxController.InboxMessageScrollViewItem.MessageSubjectLabel.text);
    }
}
