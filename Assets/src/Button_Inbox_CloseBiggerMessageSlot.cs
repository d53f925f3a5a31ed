/*
 * On click, fires the other-button event first, then closes the inbox's bigger message slot.
 */
using UnityEngine;

public class Button_Inbox_CloseBiggerMessageSlot : MonoBehaviour {

    void OnClick()
    {
        LegendaryTeam.Instance.CommonUIController.FireOtherGuiButtonPressed();
        LegendaryTeam.Instance.CommonUIController.InboxController.CloseBiggerMessageSlot();
    }
}
