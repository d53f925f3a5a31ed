/*
 * Lets the player enter a promo code and claims it with the game server over Photon.
 * ClaimPromeCode validates the input, shows a loading screen, subscribes to the static
 * OperationResponseReceived event and sends the request. ClaimPromoCodeResponse picks out the
 * matching reply and unsubscribes. It then either closes the window with a success message or
 * shows a localized error. OnDisable resets the form.
 */
using UnityEngine;
using LegendaryLibrary.Photon.Operations;
using System.Collections.Generic;
using ExitGames.Client.Photon;

public class Window_Store_PromoCode : MonoBehaviour
{
    #region Properties
    #region Public Properties
    public UIInput InputPromeCode;
    public UILabel LabelError;
    #endregion

    #region Private Properties
    #endregion
    #endregion

    #region Methods
    #region Global Events
    /// <summary>
    /// Clearing on disable means a reopened window shows no old code or error.
    /// </summary>
    void OnDisable()
    {
        InputPromeCode.value = string.Empty;
        LabelError.text = string.Empty;

        LabelError.transform.parent.transform.gameObject.SetActive(false);
    }
    #endregion

    public void ClaimPromeCode()
    {

        if (!CheckSendPromeCodeRequirements())
        {

            return;
        }


        LegendaryTeam.Instance.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Loading, string.Empty);

        PhotonGameClient.OperationResponseReceived += ClaimPromoCodeResponse;
        PhotonGameClient.Instance.SendOperationRequest(OperationCode.ClaimPromoCode, new Dictionary<byte, object>
        { 
            {(byte)ParameterCode.PromoCode , InputPromeCode.value} 
        });
    }

    /// <summary>
    /// The static event carries every operation's response, so others are ignored and the handler
    /// stays subscribed until its own reply arrives.
    /// </summary>
    void ClaimPromoCodeResponse(OperationCode operationCode, OperationResponse operationResponse, bool isSuccess)
    {
        if (operationCode != OperationCode.ClaimPromoCode)
            return;
        Debug.LogWarning("ClaimPromoCodeResponse with error code : " + (ErrorCode)operationResponse.ReturnCode);

        PhotonGameClient.OperationResponseReceived -= ClaimPromoCodeResponse;


        if (isSuccess)
        {
            LegendaryTeam.Instance.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, Loc.Store_PromeCode_SuccessfullyClaimed, 0, 0, string.Empty);

            LegendaryTeam.Instance.StoreController.ClosePromoCodeWindow();
        }
        else
        {
            // The error key is built from the ErrorCode member name, so code X looks up
            // "InformationScreen_X".
            LabelError.text = Loc.Get("InformationScreen_" + (ErrorCode)operationResponse.ReturnCode);
            LabelError.transform.parent.transform.gameObject.SetActive(true);

            LegendaryTeam.Instance.InformationScreenController.CloseInformationScreen();
        }
    }

    private bool CheckSendPromeCodeRequirements()
    {
        // Null or empty input blocks the request; whitespace-only text passes this check.
        if (string.IsNullOrEmpty(InputPromeCode.value))
        {
            LabelError.text = Loc.InformationScreen_EmptyPromoCode;
            LabelError.transform.parent.transform.gameObject.SetActive(true);
            return false;
        }

        LabelError.transform.parent.transform.gameObject.SetActive(false);

        return true;
    }
    #endregion
}
