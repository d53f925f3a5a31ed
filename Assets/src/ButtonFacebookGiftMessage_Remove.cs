/*
 * Finds the gift row on this object or a parent and reports it to the gift controller as a Remove
 * action.
 */
using UnityEngine;

public class ButtonFacebookGiftMessage_Remove : MonoBehaviour
{
    private UserRewardGiftScrollViewItem _facebookGiftScrollViewItem;
    private void OnClick()
    {
        _facebookGiftScrollViewItem = GetComponentInParent<UserRewardGiftScrollViewItem>();
        LegendaryTeam.Instance.CommonUIController.GiftController.FacebookGiftMessageButtonClicked(_facebookGiftScrollViewItem,UserGiftTabButtonTypes.Remove);
    }
}
