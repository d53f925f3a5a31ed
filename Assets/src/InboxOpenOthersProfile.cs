/*
 * On click, asks the compose message controller to open the other user's profile.
 */
using UnityEngine;

public class InboxOpenOthersProfile : MonoBehaviour
{
    private void OnClick()
    {
        LegendaryTeam.Instance.CommonUIController.InboxController.ComposeMessageController.OpenOthersProfile();
    }
}
