/*
 * Links this window to GiftController. While enabled, the gift-messages response handler is
 * subscribed, a scroll view reset is queued and the empty message shows when no rewards wait to be
 * sent. On disable, the handler is unsubscribed and the controller is told that the window closed.
 */
using UnityEngine;

public class Window_MainMenu_FacebookSendGift : MonoBehaviour
{
    private LegendaryTeam _lt;

    private CommonUIController _commonUIController;

    private GiftController _giftController;

    private void Awake()
    {
        _lt = LegendaryTeam.Instance;
        _commonUIController = LegendaryTeam.Instance.CommonUIController;
        _giftController = _commonUIController.GiftController;
    }

    private void OnEnable()
    {
        _giftController.RequestResponseCompleted += _giftController.PanFB_FacebookGiftMessagesRequestResponseCompleted;

        _lt.DoAfterFixedUpdate(_giftController.FacebookSendGiftScrollView.Reset);

        _giftController.FacebookNoMessage.gameObject.SetActive(_giftController.WaitingToSendRewards.Count <= 0);
    }

    private void OnDisable()
    {
        _giftController.RequestResponseCompleted -= _giftController.PanFB_FacebookGiftMessagesRequestResponseCompleted;

        _giftController.FacebookGiftMessageController_WindowClosed();
    }
}
