/*
 * Shuffle button that works only through a rewarded ad. A click, if the ShuffleUsed ad
 * requirements pass, shows a loading screen, subscribes to the claim and video events and starts
 * the ad. A NoThanksTicket claim closes the loading screen and sends a repick with the ad payment
 * type and index 1, while a failed video closes it and drops the claim handler. The response
 * handler only logs and unsubscribes; it does not apply the returned boxes.
 */
using ExitGames.Client.Photon;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Photon.Operations;
using UnityEngine;

public class Button_RewardBox_ShuffleWithAd : MonoBehaviour
{
    #region Button right click event

    private void OnClick()
    {
        // When the requirements fail, the click does nothing and no handlers are attached.
        if (LegendaryTeam.Instance.AdSalesController.CheckAllRequirements(AdSalesData.AdTypes.ShuffleUsed))
        {
			LegendaryTeam.Instance.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Loading, string.Empty);
            LegendaryTeam.Instance.Game.ClaimAdVideoRewardCompleted += GameClaimAdVideoRewardCompleted;
            LegendaryTeam.Instance.AdSalesController.RewardedVideoShowed += AdSalesController_RewardedVideoShowed;
            LegendaryTeam.Instance.AdSalesController.ShowAdvertisement(AdSalesData.AdTypes.ShuffleUsed);
        }
    }

    /// <summary>
    /// Other gift types return and leave the handler subscribed for a later claim.
    /// </summary>
    private void GameClaimAdVideoRewardCompleted(bool isSuccessful, int amount, SocialData.GiftTypes giftType)
    {
        if (giftType != SocialData.GiftTypes.NoThanksTicket)
        {
            return;
        }

        LegendaryTeam.Instance.Game.ClaimAdVideoRewardCompleted -= GameClaimAdVideoRewardCompleted;
        LegendaryTeam.Instance.InformationScreenController.CloseInformationScreen(true);

        PhotonGameClient.OperationResponseReceived += ShuffleRewardsResponse;
        LegendaryTeam.Instance.CommonUIController.RewardBoxScreen.RepickRewardBoxes(PaymentTypes.AdLeftSpecialNRStyle, 1);
    }

    private void AdSalesController_RewardedVideoShowed(bool isSuccessful)
    {
        LegendaryTeam.Instance.AdSalesController.RewardedVideoShowed -= AdSalesController_RewardedVideoShowed;

        if (isSuccessful)
        {
            return;
        }
        
        LegendaryTeam.Instance.InformationScreenController.CloseInformationScreen(true);
        LegendaryTeam.Instance.Game.ClaimAdVideoRewardCompleted -= GameClaimAdVideoRewardCompleted;
    }

    /// <summary>
    /// Ignores other operation codes and stays subscribed until a RepickSpecialRewards reply
    /// arrives.
    /// </summary>
    private void ShuffleRewardsResponse(OperationCode operationCode, OperationResponse operationResponse, bool issuccess)
    {
        if (operationCode != OperationCode.RepickSpecialRewards) return; // the code RepickRewardBoxes sends

        Debug.LogWarning("Button_RewardBox_ShuffleWithAd.cs : ShuffleRewardsResponse with error code : " + (ErrorCode)operationResponse.ReturnCode);

        PhotonGameClient.OperationResponseReceived -= ShuffleRewardsResponse;
    }

    #endregion Button right click event
}
