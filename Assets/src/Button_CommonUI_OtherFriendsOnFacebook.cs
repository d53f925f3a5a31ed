using UnityEngine;

public class Button_CommonUI_OtherFriendsOnFacebook : MonoBehaviour
{
    /// <summary>
    /// Open other friends on facebook page.
    /// </summary>
    private void OnClick()
    {
        LegendaryTeam.Instance.CommonUIController.FireOtherGuiButtonPressed();
        // True selects the other-friends page; the request button passes false.
        LegendaryTeam.Instance.CommonUIController.GiftController.AskForOperationsToFriends(true);
    }
}
