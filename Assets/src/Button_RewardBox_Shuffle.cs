/*
 * Drives the reward box shuffle button, which asks the server to repick the special reward boxes
 * either for crystals or, when _allowWatchAdv is set, after a rewarded advertisement. A click
 * records the selected box index and the current crystal count. It then either subscribes
 * RepickRewardsResponseWithCrystal and sends the repick request, or shows a loading screen and
 * waits on the ad events. On the ad path, a failed video drops the claim handler, while a
 * NoThanksTicket claim subscribes RepickRewardsResponseWithAdv and sends the repick. Both response
 * handlers rebuild the screen's SpecialRewardBox from the returned bytes and hide the discarded
 * box.
 */
using ExitGames.Client.Photon;
using LegendaryLibrary;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Photon.Operations;
using UnityEngine;
using SpecialRewardBox = LegendaryLibrary.Models.General.SpecialRewardBox;

public class Button_RewardBox_Shuffle : MonoBehaviour
{
    public UILabel CrystalLabel;
    public UILabel ButtonLabel;

    public Transform CrystalObjectsTransform;
    public Transform AdObjectsTransform;

    private bool _allowWatchAdv;
    /// <summary>
    /// Box index captured at click time and reused by the response handlers, so the box hidden
    /// afterwards is the one selected when the request went out, even if the selection changes
    /// meanwhile.
    /// </summary>
    private int _discardedRewardBoxIndex;

	private void Awake()
	{
        // The repick cost is read once in Awake, so the label keeps the constant's value at that
        // moment.
        CrystalLabel.text = LegendaryTeam.Instance.GameServerConstants.SpecialRewardRepickCost.ToString();
	}

    private void OnEnable()
    {
        // Each time the button becomes active it returns to crystal mode: ad objects hidden,
        // crystal objects shown, shuffle text on the label and the ad path switched off.
        AdObjectsTransform.gameObject.SetActive(false);
        CrystalObjectsTransform.gameObject.SetActive(true);
        ButtonLabel.text = Loc.Common_Shuffle;
        _allowWatchAdv = false;
    }
    
    #region Button right click event

    private void OnClick()
    {
        LegendaryTeam.Instance.CommonUIController.CommonItemToolTip.CloseToolTip();
        _discardedRewardBoxIndex = LegendaryTeam.Instance.CommonUIController.RewardBoxScreen.SelectedRewardBoxIndex;
        // Recorded before any request goes out, while UserData.Crystal still holds the value from
        // before payment.
        LegendaryTeam.Instance.CommonUIController.PreviousCrystal = LegendaryTeam.Instance.UserData.Crystal;

        if (!_allowWatchAdv)
        {
            // Subscribed before the request is sent, so a fast response cannot be missed; the
            // handler unsubscribes itself once a repick response arrives. Any earlier subscription
            // is removed first, so repeated clicks keep a single handler.
            PhotonGameClient.OperationResponseReceived -= RepickRewardsResponseWithCrystal;
            PhotonGameClient.OperationResponseReceived += RepickRewardsResponseWithCrystal;
            LegendaryTeam.Instance.CommonUIController.RewardBoxScreen.RepickRewardBoxes(PaymentTypes.RegularCurrency, _discardedRewardBoxIndex);
        }
        else
        {
			// The loading screen stays up until a NoThanksTicket claim or a failed video closes
			// it; both handlers are attached before ShowAdvertisement so either outcome is caught.
			LegendaryTeam.Instance.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Loading, string.Empty);
            LegendaryTeam.Instance.Game.ClaimAdVideoRewardCompleted += GameClaimAdVideoRewardCompleted;
            LegendaryTeam.Instance.AdSalesController.RewardedVideoShowed += AdSalesController_RewardedVideoShowed;
            LegendaryTeam.Instance.AdSalesController.ShowAdvertisement(AdSalesData.AdTypes.ShuffleUsed);
        }
    }

    /// <summary>
    /// Receives every operation response while subscribed; codes other than RepickSpecialRewards
    /// return before the unsubscribe, so the handler stays attached for the repick reply.
    /// </summary>
    private void RepickRewardsResponseWithCrystal(OperationCode operationCode, OperationResponse operationResponse, bool issuccess)
    {
        if (operationCode != OperationCode.RepickSpecialRewards) return; // the code RepickRewardBoxes sends

        // The return code is logged for every repick reply, successful ones included.
        Debug.LogWarning("Button_RewardBox_Shuffle.cs : ShuffleRewardsResponse with error code : " + (ErrorCode)operationResponse.ReturnCode);

        PhotonGameClient.OperationResponseReceived -= RepickRewardsResponseWithCrystal;

        if (issuccess)
        {
            // The Results parameter holds the serialized reward box; the screen's SpecialRewardBox
            // is replaced before FireRepickUsed is raised with the same object.
            SpecialRewardBox.SpecialRewardBox specialRewardBox = new SpecialRewardBox.SpecialRewardBox(new ByteStream((byte[])operationResponse.Parameters[(byte)ParameterCode.Results], false));
            LegendaryTeam.Instance.CommonUIController.RewardBoxScreen.SpecialRewardBox = specialRewardBox;
            LegendaryTeam.Instance.CommonUIController.RewardBoxScreen.FireRepickUsed(PaymentTypes.RegularCurrency, specialRewardBox);
            int userCrystal = (int)operationResponse.Parameters[(byte)ParameterCode.Crystal];

            // Abs(...) > 0 holds exactly when the two counts differ: 120 held locally and 100
            // returned sets 100 and plays the decrease animation, while equal counts skip both.
            if (System.Math.Abs(LegendaryTeam.Instance.UserData.Crystal - userCrystal) > 0)
            {
                LegendaryTeam.Instance.UserData.Crystal = userCrystal;
                LegendaryTeam.Instance.CommonUIController.ReloadCurrencyPanel(CurrencyPanelAnimationTypes.DecreaseCrystal);
            }

            // With the new box installed, the discarded box is hidden, contents are refreshed from
            // the new data, and the buttons are laid out with the shuffle option closed.
            LegendaryTeam.Instance.CommonUIController.RewardBoxScreen.HideDiscardedRewardBox(_discardedRewardBoxIndex);
            LegendaryTeam.Instance.CommonUIController.RewardBoxScreen.SetRewardContents();
            LegendaryTeam.Instance.CommonUIController.RewardBoxScreen.ArrangeButtons(isShuffleOpen: false);
        }
        else
        {
            // On failure the return code's enum name is kept as Game.LatestError and shown in an
            // information screen; the reward boxes are left unchanged.
            LegendaryTeam.Instance.Game.LatestError = ((ErrorCode)operationResponse.ReturnCode).ToString();
			LegendaryTeam.Instance.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, LegendaryTeam.Instance.Game.LatestError);
        }
    }

    /// <summary>
    /// Raised for any ad reward claim; only NoThanksTicket counts as this button's reward, and
    /// other gift types return while the handler stays subscribed.
    /// </summary>
    private void GameClaimAdVideoRewardCompleted(bool isSuccessful, int amount, SocialData.GiftTypes giftType)
    {
        if (giftType != SocialData.GiftTypes.NoThanksTicket)
        {
            return;
        }

        LegendaryTeam.Instance.Game.ClaimAdVideoRewardCompleted -= GameClaimAdVideoRewardCompleted;
        LegendaryTeam.Instance.InformationScreenController.CloseInformationScreen(true);

        // The response handler is attached before the repick is sent with the ad payment type and
        // the index captured at click.
        PhotonGameClient.OperationResponseReceived += RepickRewardsResponseWithAdv;
        LegendaryTeam.Instance.CommonUIController.RewardBoxScreen.RepickRewardBoxes(PaymentTypes.AdLeftSpecialNRStyle, _discardedRewardBoxIndex);
    }

    /// <summary>
    /// Unsubscribes itself on any result. A successful video leaves the loading screen and the
    /// claim handler for GameClaimAdVideoRewardCompleted; a failed one closes the loading screen
    /// and removes the claim handler, ending the ad path.
    /// </summary>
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
    /// Same filtering and parsing as the crystal handler, but the crystal count is not touched and
    /// the buttons are not rearranged.
    /// </summary>
    private void RepickRewardsResponseWithAdv(OperationCode operationCode, OperationResponse operationResponse, bool issuccess)
    {
        if (operationCode != OperationCode.RepickSpecialRewards) return; // the code RepickRewardBoxes sends

        Debug.LogWarning("Button_RewardBox_ShuffleWithAd.cs : ShuffleRewardsResponse with error code : " + (ErrorCode)operationResponse.ReturnCode);

        PhotonGameClient.OperationResponseReceived -= RepickRewardsResponseWithAdv;

        if (issuccess)
        {
            SpecialRewardBox.SpecialRewardBox specialRewardBox = new SpecialRewardBox.SpecialRewardBox(new ByteStream((byte[])operationResponse.Parameters[(byte)ParameterCode.Results], false));
            LegendaryTeam.Instance.CommonUIController.RewardBoxScreen.SpecialRewardBox = specialRewardBox;
            LegendaryTeam.Instance.CommonUIController.RewardBoxScreen.FireRepickUsed(PaymentTypes.RegularCurrency, specialRewardBox);

            LegendaryTeam.Instance.CommonUIController.RewardBoxScreen.HideDiscardedRewardBox(_discardedRewardBoxIndex);
            LegendaryTeam.Instance.CommonUIController.RewardBoxScreen.SetRewardContents();
        }
        else
        {
            LegendaryTeam.Instance.Game.LatestError = ((ErrorCode)operationResponse.ReturnCode).ToString();
			LegendaryTeam.Instance.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, LegendaryTeam.Instance.Game.LatestError);
        }
    }
    #endregion Button right click event
}
