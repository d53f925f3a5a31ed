/*
 * Raises the other-button event, then has the gift controller select or deselect all friend
 * checkboxes.
 */
using UnityEngine;

public class Button_CommonUI_SelectAllFacebook : MonoBehaviour
{
    private void OnClick()
    {
        LegendaryTeam.Instance.CommonUIController.FireOtherGuiButtonPressed();
        LegendaryTeam.Instance.CommonUIController.GiftController.SelectDeselectAllFriendCheckboxes();
    }
}
