/*
 * Shows one chat message in a scrolling list and lets the player open the sender's profile or
 * report the message. PopulateItem copies the message into the labels and caches the sender ids
 * that OnClick uses. Reporting is a chain of one-shot handlers: the report button subscribes to
 * the confirmation answer. A yes answer serializes a ChatComplaint and subscribes to operation
 * responses before sending it, and a successful response shows a notice and hides the report
 * button.
 */
using System.Collections.Generic;
using Assets.Dranolio.PanScrollView;
using Assets.Scripts;
using Assets.Scripts.GUI.Window;
using Assets.Scripts.Models;
using ExitGames.Client.Photon;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Models.General.UserComplaintData;
using LegendaryLibrary.Photon.Operations;
using UnityEngine;

public class ChatScrollViewItem : PanScrollViewItem<ChatMessage>
{
    public UILabel MessageContent;
    public UILabel UserName;
    public UILabel MessageTime;
    public UILabel GuildName;
    public Transform ProfileButton;
    public Transform ReportButton;

    /// <summary>
    /// Cached in PopulateItem; OnClick compares it with the local player's id.
    /// </summary>
    private string _userID;
    private string _platformUserID;
    private string _chatMessageContent;
    private string _guildName;
    private string _messageSentDate;

    public ChatMessage ChatMessage { get; set; }

    void Awake()
    {
        UIEventListener.Get(ReportButton.gameObject).onClick += ReportButtonClick;
    }

    void OnClick()
    {
        // Equal ids open the player's own profile window; otherwise the other player's profile is
        // requested with both cached ids.
        if (_userID == LegendaryTeam.Instance.UserData.UserId)
        {
            WindowController.Instance.OpenChildWindow(WindowIdentifiers.UserProfile, false, true, VisibleResourceBars.None, null);
        }
        else
            LegendaryTeam.Instance.CommonUIController.PlayerController.OthersProfileButtonClicked(_userID, _platformUserID);
    }

    private void ReportButtonClick(GameObject go)
    {
        // Subscribed before the dialog is shown so the answer reaches this item; the handler
        // removes itself on its first answer.
        LegendaryTeam.Instance.InformationScreenController.ConfirmationAnswerSelected += InformationScreenController_ConfirmationAnswerSelected;
        LegendaryTeam.Instance.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Confirmation, Loc.ReportSender_Question,
            0, 0, string.Empty, false, Loc.InfoScreen_Yes, Loc.InformationScreen_CANCEL, InformationScreenButtons.None);
    }

    private void InformationScreenController_ConfirmationAnswerSelected(bool isOK)
    {
        // Unsubscribes whatever the answer, so this item reacts only to the one confirmation it
        // asked for.
        LegendaryTeam.Instance.InformationScreenController.ConfirmationAnswerSelected -= InformationScreenController_ConfirmationAnswerSelected;
        if (!isOK)
        {
            LegendaryTeam.Instance.InformationScreenController.CloseInformationScreen(false);
            return;
        }

        // Built from the stored ChatMessage rather than the cached fields, and stamped with local
        // time.
        var complaintData = new ChatComplaint
        {
            ReportContent = ChatMessage.MessageContent,
            ReportedUserID = ChatMessage.UserId,
            SenderUserID = LegendaryTeam.Instance.UserData.UserId,
            ComplaintReason = ComplaintReasons.Chat,
            ReportedAt = System.DateTime.Now
        };

        // Attached before the request is sent so the reply is not missed; it stays attached until
        // a SendComplaintReport response arrives.
        PhotonGameClient.OperationResponseReceived += PhotonGameClient_OperationResponseReceived;
        PhotonGameClient.Instance.SendOperationRequest(OperationCode.SendComplaintReport,
            new Dictionary<byte, object> { { (byte)ParameterCode.ComplaintData, complaintData.Serialize() } },
            RequestTypes.Critical);
    }

    private void PhotonGameClient_OperationResponseReceived(OperationCode operationCode, OperationResponse operationResponse, bool isSuccess)
    {
        // Responses to other operations leave the handler subscribed.
        if (operationCode != OperationCode.SendComplaintReport)
            return;
        PhotonGameClient.OperationResponseReceived -= PhotonGameClient_OperationResponseReceived;

        // On failure nothing is shown and the report button stays visible.
        if (isSuccess)
        {
            LegendaryTeam.Instance.DoAfterGivenTime(0.1f, () =>
              {
                  LegendaryTeam.Instance.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, Loc.ReportSender_SenderReported,
                      0, 0, string.Empty, true, string.Empty, string.Empty, InformationScreenButtons.None);
                  // Hiding the button stops this item from reporting the same message again.
                  ReportButton.gameObject.SetActive(false);
              });
        }
    }

    public override void PopulateItem(ChatMessage chatMessage)
    {
        ChatMessage = chatMessage;
        _userID = ChatMessage.UserId;
        _platformUserID = ChatMessage.PlatformUserID;
        UserName.text = ChatMessage.UserName;
        // GuildName is optional on this prefab; a null or empty guild name shows a localized
        // default instead.
        if (GuildName != null)
            GuildName.text = string.IsNullOrEmpty(ChatMessage.GuildName) ? Loc.InboxItem_GuildName_LonelyWarrior : chatMessage.GuildName;
        MessageContent.text = ChatMessage.MessageContent;
        MessageTime.text = LegendaryTeamUtils.GetTime(ChatMessage.SentOn, System.DateTime.Now);
        // The report button is hidden on the player's own messages.
        ReportButton.gameObject.SetActive(_userID != LegendaryTeam.Instance.UserData.UserId);
    }
}
