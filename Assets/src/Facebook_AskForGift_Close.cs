/*
 * On click, fires the shared button-press notification, then hides the friend list scroll view and
 * shows the reward-claim scroll view instead.
 */
using UnityEngine;

public class Facebook_AskForGift_Close : MonoBehaviour
{
    private void OnClick()
    {
        LegendaryTeam.Instance.CommonUIController.FireOtherGuiButtonPressed();

        LegendaryTeam.Instance.CommonUIController.GiftController.FacebookFriendScrollView.gameObject.SetActive(false);
        
        LegendaryTeam.Instance.CommonUIController.GiftController.UserRewardClaimGiftScrollView.gameObject
            .SetActive(true);
    }
}
