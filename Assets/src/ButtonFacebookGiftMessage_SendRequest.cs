/*
 * Shows a loading information screen, then sends the gift row on this same object to the gift
 * controller. The button type depends on the row's Facebook action: GiveGift becomes a send-gift
 * click and AskForGift becomes an ask click.
 */
using LegendaryLibrary.Models.General.AchievementsData;
using UnityEngine;

public class ButtonFacebookGiftMessage_SendRequest : MonoBehaviour
{
    private UserRewardGiftScrollViewItem _facebookGiftScrollViewItem;
    private void OnClick()
    {
        LegendaryTeam.Instance.InformationScreenController.InitializeInformationScreen(
                    InformationScreenTypes.Loading, string.Empty, 0, 0, "InformationScreen_", true);

        _facebookGiftScrollViewItem = GetComponent<UserRewardGiftScrollViewItem>();
        // Any other action type makes no gift-controller call, so only the loading screen is left
        // shown.
        switch (_facebookGiftScrollViewItem.UserRewardWrapper.ActionType)
        {
            case FacebookActionTypes.GiveGift:
                LegendaryTeam.Instance.CommonUIController.GiftController.FacebookGiftMessageButtonClicked(_facebookGiftScrollViewItem, UserGiftTabButtonTypes.SendFacebookGift);              
                break;
            case FacebookActionTypes.AskForGift:
                LegendaryTeam.Instance.CommonUIController.GiftController.FacebookGiftMessageButtonClicked(_facebookGiftScrollViewItem, UserGiftTabButtonTypes.AskFor);
                break;
        }
    }
}
