/*
 * Reports the sender of the message currently open in the inbox. A click shows a Yes/Cancel
 * confirmation, and cancelling closes it. Yes builds a complaint from the controller's current
 * scroll-view item, using its mail id, full message body and sender, and sends it as a
 * ReportMessage operation. The response handler ignores other operation codes and stays subscribed
 * until a ReportMessage response arrives. On success it shows a confirmation and hides this
 * button.
 */
using LegendaryLibrary.Models.General.UserComplaintData;
using UnityEngine;

public class InboxMessage_ReportSender : MonoBehaviour
{
    private void OnClick()
    {
        LegendaryTeam.Instance.InformationScreenController.ConfirmationAnswerSelected += InformationScreenController_ConfirmationAnswerSelected;
        LegendaryTeam.Instance.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Confirmation, Loc.ReportSender_Question, 0, 0, string.Empty, false, Loc.InfoScreen_Yes, Loc.InformationScreen_CANCEL, InformationScreenButtons.None);
    }

    private void InformationScreenController_ConfirmationAnswerSelected(bool isOK)
    {
        // Removes itself before acting, so each click yields a single answer.
        LegendaryTeam.Instance.InformationScreenController.ConfirmationAnswerSelected -= InformationScreenController_ConfirmationAnswerSelected;
        if (!isOK)
        {
            LegendaryTeam.Instance.InformationScreenController.CloseInformationScreen(false);
            return;
        }

        // The current item is set when a message is read, so its Message holds the fetched mail
        // whose body goes into the complaint; a message must have been opened first.
        var inboxMessageScrollViewItem = LegendaryTeam.Instance.CommonUIController.InboxController.InboxMessageScrollViewItem;
        var user = inboxMessageScrollViewItem.MailSummary.Sender.ProfileSummary;

        var parameters = new MessageComplaint
        {
            MessageID = inboxMessageScrollViewItem.MailSummary.MailID,
            ReportContent = inboxMessageScrollViewItem.Message.Body,
            ReportedUserID = user.UserID,
            SenderUserID = LegendaryTeam.Instance.UserData.UserId,
            ComplaintReason = ComplaintReasons.Default,
            ReportedAt = System.DateTime.Now
        };

        PhotonGameClient.OperationResponseReceived += PhotonGameClient_OperationResponseReceived;
        PhotonGameClient.Instance.SendOperationRequest(LegendaryLibrary.Photon.Operations.OperationCode.ReportMessage, new System.Collections.Generic.Dictionary<byte, object> { { (byte)LegendaryLibrary.Photon.Operations.ParameterCode.MessageToReport, parameters.Serialize()} });

    }

    private void PhotonGameClient_OperationResponseReceived(LegendaryLibrary.Photon.Operations.OperationCode operationCode, ExitGames.Client.Photon.OperationResponse operationResponse, bool isSuccess)
    {
        if (operationCode != LegendaryLibrary.Photon.Operations.OperationCode.ReportMessage)
        {
            return;
        }

        // Unsubscribes only once the matching response arrives; a failed report leaves the button
        // visible and shows no message.
        PhotonGameClient.OperationResponseReceived -= PhotonGameClient_OperationResponseReceived;
        if (isSuccess)
        {
            LegendaryTeam.Instance.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, Loc.ReportSender_SenderReported, 0, 0, string.Empty, true,
                                                                                           string.Empty, string.Empty, InformationScreenButtons.None);
            gameObject.SetActive(false);
        }
    }


}
