/*
 * Ties the claim-gift window to GiftController. While enabled, it subscribes the gift message
 * handler to RequestResponseCompleted, resets the scroll view after the next fixed update, shows
 * the empty placeholder when WaitingToClaimRewards is empty, and shows the ask button. Disabling
 * undoes the subscription, notifies the controller and hides the button.
 */
using UnityEngine;

public class Window_MainMenu_UserClaimGift : MonoBehaviour
{
    public Transform AskForGiftButton;

    private LegendaryTeam _lt;
    private CommonUIController _commonUIController;
    private GiftController _giftController;

    void Awake()
    {
        // References are cached here; OnEnable and OnDisable rely on them being set.
        _lt = LegendaryTeam.Instance;
        _commonUIController = _lt.CommonUIController;
        _giftController = _commonUIController.GiftController;
    }

    void OnEnable()
    {
        // Paired with the removal in OnDisable, so repeated openings do not add the handler twice.
        _giftController.RequestResponseCompleted += _giftController.PanFB_FacebookGiftMessagesRequestResponseCompleted;
        _lt.DoAfterFixedUpdate(_giftController.UserRewardClaimGiftScrollView.Reset);

        _giftController.FacebookNoMessage.gameObject.SetActive(
            _giftController.WaitingToClaimRewards.Count <= 0);

        AskForGiftButton.gameObject.SetActive(true);
    }

    void OnDisable()
    {
        _giftController.RequestResponseCompleted -= _giftController.PanFB_FacebookGiftMessagesRequestResponseCompleted;

        _giftController.FacebookGiftMessageController_WindowClosed();

        AskForGiftButton.gameObject.SetActive(false);
    }
}
