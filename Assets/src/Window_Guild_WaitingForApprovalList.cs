/*
 * Keeps the list of players waiting to join the guild, built from the guild profile's unprocessed
 * invitation-request activities. Whenever that list changes, it updates the notification badges
 * and rebuilds the scroll view. For users whose guild rank is not Member, the badges on the guild
 * tab and the main menu show the list count. Approve and decline requests go through
 * GuildController, and their results come back through the shared
 * PhotonGameClient.OperationResponseReceived event. Approvals are queued so that each response is
 * matched, first in first out, to the item that sent it. A successful response marks the profile
 * activity Approved or Declined, so that later rebuilds from the profile leave it out.
 */
using System.Collections.Generic;
using Assets.Dranolio.PanLog;
using ExitGames.Client.Photon;
using LegendaryLibrary;
using LegendaryLibrary.Models.Documents.Guild;
using LegendaryLibrary.Models.General.Activity;
using LegendaryLibrary.Photon.Operations;
using UnityEngine;

/// <summary>
/// Window Guild List Controller class.
/// </summary>
public class Window_Guild_WaitingForApprovalList : MonoBehaviour
{
    /// <summary>
    /// The guild list scroll view reference.
    /// </summary>
    public GuildWaitingForApprovalListScrollView GuildWaitingForApprovalListScrollView;

    /// <summary>
    /// The top bar transform.
    /// </summary>
    public Transform TopBarTransform;

    /// <summary>
    /// The log.
    /// </summary>
    private readonly PanLog _log = new PanLog("Window_Guild_List", DebugLevels.Error);

    /// <summary>
    /// Reference to the LT.
    /// </summary>
    private LegendaryTeam _lt;

    /// <summary>
    /// Holds the current scroll view item which is waiting for approval.
    /// </summary>
    private GuildWaitingForApprovalListScrollViewItem _currentApprovedScrollViewItem;

    /// <summary>
    /// The approved scroll view items whose server responses are still awaited, in request order.
    /// </summary>
    private readonly Queue<GuildWaitingForApprovalListScrollViewItem> _approvedScrollViewItems = new Queue<GuildWaitingForApprovalListScrollViewItem>();

    /// <summary>
    /// The waiting guild members for approval.
    /// </summary>
    private List<GuildMemberActivity> _waitingGuildMembersForApprovalList = new List<GuildMemberActivity>();

    /// <summary>
    /// Gets the LT.
    /// </summary>
    /// <value>The LT.</value>
    public LegendaryTeam LT => _lt ?? (_lt = LegendaryTeam.Instance);

    /// <summary>
    /// Called when [enable].
    /// </summary>
    private void OnEnable()
    {
        // The profile activities are merged into the held list first, so the label and top bar
        // below reflect the merged count.
        LT.GuildController.LabelCommonGuildTitle.text = Loc.Guild_WaitingList_Title;
        UpdateWaitingUsersList(FindAllRequestInvitationInGuildActivities());
        // The no-entries label shows only for an empty list, and the top bar only for a non-empty
        // one, so exactly one of them is visible.
        LT.GuildController.LabelCommonNoObjectTitle.gameObject.SetActive(_waitingGuildMembersForApprovalList.Count <= 0);
        LT.GuildController.LabelCommonNoObjectTitle.text = Loc.Guild_WaitingList_NoUser;
        TopBarTransform.gameObject.SetActive(_waitingGuildMembersForApprovalList.Count > 0);
    }

    /// <summary>
    /// Finds all request invitation GuildMemberActivity in GuildMemberActivities.
    /// </summary>
    public List<GuildMemberActivity> FindAllRequestInvitationInGuildActivities()
    {
        // A new list is built on every call. It stays empty when there is no guild profile or no
        // invitation activity list.
        List<GuildMemberActivity> requestInvitationInGuildActivities = new List<GuildMemberActivity>();
        if (LT.GuildController.GuildProfile != null && LT.GuildController.GuildProfile.GuildInvitationActivities != null)
        {
            foreach (ActivityFeedItem guildMemberActivity in LT.GuildController.GuildProfile.GuildInvitationActivities)
            {
                // Only GuildMember feed items are cast below, because the cast relies on this feed
                // type marking a GuildMemberActivity.
                if (guildMemberActivity.ActivityFeedType != ActivityFeedTypes.GuildMember)
                {
                    continue;
                }

                var activity = (GuildMemberActivity)guildMemberActivity;
                // Requests that already have an Approved or Declined result drop out here, so a
                // marked activity is not listed again.
                if (activity.GuildMemberActivityType == GuildMemberActivityTypes.UserRequestsInvitation && activity.ActivityResult == GuildMemberActivityResultTypes.Unprocessed)
                {
                    requestInvitationInGuildActivities.Add((GuildMemberActivity)guildMemberActivity);
                }
            }
        }

        return requestInvitationInGuildActivities;
    }

    /// <summary>
    /// Updates the user list.
    /// </summary>
    public void UpdateWaitingUsersList(List<GuildMemberActivity> guildMemberActivities)
    {
        // An empty input leaves the held list and the scroll view unchanged, but the badges are
        // still refreshed with the current count.
        if (guildMemberActivities.Count <= 0)
        {
            // A null GuildInfo or the Member rank skips every badge update.
            if (LT.UserData.GuildInfo != null && LT.UserData.GuildInfo.GuildRank != GuildRanks.Member)
            {
                LT.GuildController.GuildTabController.TabObjects[3].TabNotificationSprite.transform.GetChild(0).GetComponent<UILabel>().text = _waitingGuildMembersForApprovalList.Count.ToString();
                LT.GuildController.GuildTabController.TabObjects[3].TabNotificationSprite.gameObject.SetActive(_waitingGuildMembersForApprovalList.Count > 0);

                LT.MainMenuController.GuildWaitingForApprovalExclamation.GetChild(0).GetComponent<UILabel>().text = _waitingGuildMembersForApprovalList.Count.ToString();
                // The main menu badge follows the count of requests already held.
                LT.MainMenuController.GuildWaitingForApprovalExclamation.gameObject.SetActive(_waitingGuildMembersForApprovalList.Count > 0);
            }

            return;
        }

        // Despite its name, this list collects the activities to be appended to the held list.
        var activitiesToRemove = new List<GuildMemberActivity>();
        foreach (var guildMemberActivity in guildMemberActivities)
        {
            if (_waitingGuildMembersForApprovalList.Count > 0)
            {
                // An activity whose ID is already held is skipped when the current guild profile's
                // ID equals the GuildID in the requester's profile summary.
                var isDuplicateActivity = _waitingGuildMembersForApprovalList.Find(activity => activity.ActivityID == guildMemberActivity.ActivityID) != null;
                if (isDuplicateActivity && LT.GuildController.GuildProfile.GuildID == guildMemberActivity.ProfileSummary.GuildInfo.GuildID)
                {
                    continue;
                }
            }

            // The filter is repeated here because callers may pass any activities, not only the
            // output of FindAllRequestInvitationInGuildActivities.
            if (guildMemberActivity.GuildMemberActivityType != GuildMemberActivityTypes.UserRequestsInvitation || guildMemberActivity.ActivityResult != GuildMemberActivityResultTypes.Unprocessed)
            {
                continue;
            }

            // Only one request is kept per user. If user U is held with activity A and a new
            // activity B from U arrives, A is removed and B is appended at the end.
            var existingActivity = _waitingGuildMembersForApprovalList.Find(activity => activity.ProfileSummary.UserID == guildMemberActivity.ProfileSummary.UserID);
            if (existingActivity != null)
            {
                _waitingGuildMembersForApprovalList.Remove(existingActivity);
            }

            activitiesToRemove.Add(guildMemberActivity);
        }

        // New entries are appended after the existing ones, so the list keeps its arrival order.
        _waitingGuildMembersForApprovalList.AddRange(activitiesToRemove);

        if (LT.UserData.GuildInfo != null && LT.UserData.GuildInfo.GuildRank != GuildRanks.Member)
        {
            LT.GuildController.GuildTabController.TabObjects[3].TabNotificationSprite.transform.GetChild(0).GetComponent<UILabel>().text = _waitingGuildMembersForApprovalList.Count.ToString();
            LT.GuildController.GuildTabController.TabObjects[3].TabNotificationSprite.gameObject.SetActive(_waitingGuildMembersForApprovalList.Count > 0);

            // The main menu label is written only when the badge is shown, so a hidden badge keeps
            // its last text.
            if (_waitingGuildMembersForApprovalList.Count > 0)
            {
                LT.MainMenuController.GuildWaitingForApprovalExclamation.gameObject.SetActive(true);
                LT.MainMenuController.GuildWaitingForApprovalExclamation.GetChild(0).GetComponent<UILabel>().text = _waitingGuildMembersForApprovalList.Count.ToString();
            }
            else
            {
                LT.MainMenuController.GuildWaitingForApprovalExclamation.gameObject.SetActive(false);
            }
        }

        // Scroll view needs resetting if it is already active.
        if (gameObject.activeInHierarchy)
        {
            ResetScrollView();
        }
    }

    /// <summary>
    /// Removes the user from list.
    /// </summary>
    public void RemoveUserFromList(GuildMemberActivity guildMemberActivity)
    {
        // This relies on the GuildRanks ordering: any rank at or below Member makes the call a
        // no-op.
        if (LT.GuildController.CurrentUserGuildRank <= GuildRanks.Member)
        {
            return;
        }

        // The loop runs backwards so a removal does not shift entries that are still to be
        // checked. Every entry with the matching ActivityID is removed, not only the first.
        for (int i = _waitingGuildMembersForApprovalList.Count - 1; i >= 0; i--)
        {
            if (_waitingGuildMembersForApprovalList[i].ActivityID != guildMemberActivity.ActivityID)
            {
                continue;
            }

            _waitingGuildMembersForApprovalList.Remove(_waitingGuildMembersForApprovalList[i]);
        }

        // The activity is also removed from the cached profile, so a later rebuild from the
        // profile does not bring it back.
        if (LT.GuildController.GuildProfile != null)
        for (int i = LT.GuildController.GuildProfile.GuildInvitationActivities.Count - 1; i >= 0; i--)
        {
            if (LT.GuildController.GuildProfile.GuildInvitationActivities[i].ActivityID != guildMemberActivity.ActivityID)
            {
                continue;
            }

            LT.GuildController.GuildProfile.GuildInvitationActivities.Remove(LT.GuildController.GuildProfile.GuildInvitationActivities[i]);
        }

        // The badges are not recounted here; only the visible list and its labels change.
        if (gameObject.activeInHierarchy)
        {
            ResetScrollView();
        }

        LT.GuildController.LabelCommonNoObjectTitle.text = Loc.Guild_WaitingList_NoUser;
        if (gameObject.activeInHierarchy)
        {
            LT.GuildController.LabelCommonNoObjectTitle.gameObject.SetActive(_waitingGuildMembersForApprovalList.Count <= 0);
        }
    }

    /// <summary>
    /// Resets the scroll view.
    /// </summary>
    private void ResetScrollView()
    {
        // The label and the top bar are updated at once, while the scroll view work waits for the
        // next fixed update.
        LT.GuildController.LabelCommonNoObjectTitle.text = Loc.Guild_WaitingList_NoUser;
        LT.GuildController.LabelCommonNoObjectTitle.gameObject.SetActive(_waitingGuildMembersForApprovalList.Count <= 0);
        TopBarTransform.gameObject.SetActive(_waitingGuildMembersForApprovalList.Count > 0);
        // The closure reads _waitingGuildMembersForApprovalList when it runs, so changes made
        // before then are included in the rebuild.
        LT.DoAfterFixedUpdate(() =>
        {
            GuildWaitingForApprovalListScrollView.ClearData();
            // Initialize is used on the first build and UpdateData on every build after it.
            if (!GuildWaitingForApprovalListScrollView.IsInitialized)
            {
                GuildWaitingForApprovalListScrollView.Initialize(_waitingGuildMembersForApprovalList);
            }
            else
            {
                GuildWaitingForApprovalListScrollView.UpdateData(_waitingGuildMembersForApprovalList);
            }
            GuildWaitingForApprovalListScrollView.Reset();
        });
    }

    /// <summary>
    /// Call list approval request from Guild controller.
    /// </summary>
    /// <param name="waitingForApprovalListScrollViewItem">Waiting for approval list scroll view item.</param>
    public void ApproveUserToGuild(GuildWaitingForApprovalListScrollViewItem waitingForApprovalListScrollViewItem)
    {
        // The item is queued because the server response arrives later through the shared event,
        // which carries no reference to it; responses come back in request order.
        _approvedScrollViewItems.Enqueue(waitingForApprovalListScrollViewItem);
        // The handler is subscribed once and unsubscribes when the last awaited response arrives.
        PhotonGameClient.OperationResponseReceived -= ApprovePlayerCompleted;
        PhotonGameClient.OperationResponseReceived += ApprovePlayerCompleted;
        // The approval request is sent by the requester's UserID, while declines use the
        // ActivityID.
        LT.GuildController.AllowPlayerToGuild(waitingForApprovalListScrollViewItem.GuildMemberActivity.ProfileSummary.UserID);
    }

    /// <summary>
    /// Approves the player response.
    /// </summary>
    /// <param name="operationCode">Operation code.</param>
    /// <param name="operationResponse">Operation response.</param>
    /// <param name="isSuccess">If set to <c>true</c> is success.</param>
    private void ApprovePlayerCompleted(OperationCode operationCode, OperationResponse operationResponse, bool isSuccess)
    {
        // Responses to other operations also reach this handler while it is subscribed, and they
        // are passed over.
        if (operationCode != OperationCode.AllowPlayerToGuild)
        {
            return;
        }

        // This is logged at warning level for every AllowPlayerToGuild response, including
        // successful ones.
        _log.Warning("ApprovePlayerToGuild Response with error code : " + (ErrorCode)operationResponse.ReturnCode);
        // Pairing is by order. If A and then B are approved, the first response dequeues A and the
        // second dequeues B.
        _currentApprovedScrollViewItem = _approvedScrollViewItems.Dequeue();
        // The handler stays subscribed while any approval response is still awaited.
        if (_approvedScrollViewItems.Count == 0)
            PhotonGameClient.OperationResponseReceived -= ApprovePlayerCompleted;
        if (isSuccess)
        {
            LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, string.Format(Loc.Guild_Player_Approved, _currentApprovedScrollViewItem.UserNameLabel.text));
            // Without a cached profile, the profile is fetched first, and
            // ApprovePlayer_GetGuildProfile marks the activity once it arrives.
            if (LT.GuildController.GuildProfile == null)
            {
                PhotonGameClient.OperationResponseReceived += ApprovePlayer_GetGuildProfile;
                LT.GuildController.GetGuildProfile(_currentApprovedScrollViewItem.GuildMemberActivity.GuildID);
            }
            else
            {
                // Marking the profile activity Approved makes
                // FindAllRequestInvitationInGuildActivities leave it out from then on.
                var invitationActivity = LT.GuildController.GuildProfile.GuildInvitationActivities.Find(activity => activity.ActivityID == _currentApprovedScrollViewItem.GuildMemberActivity.ActivityID);
                if (invitationActivity != null)
                {
                    ((GuildMemberActivity)invitationActivity).ActivityResult = GuildMemberActivityResultTypes.Approved;
                }
            }
        }
        else
        {
            // The error code's name is kept in LatestError and also passed to the information
            // screen below.
            LT.Game.LatestError = ((ErrorCode)operationResponse.ReturnCode).ToString();
            if (operationResponse.ReturnCode == 136 || operationResponse.ReturnCode == 117 || operationResponse.ReturnCode == 120)
            {
                LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, Loc.Guild_UserInAnotherGuild);
            }
            else
            {
                LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, LT.Game.LatestError, informationScreenText: "InformationScreen_");
            }

            // A failed approval still takes the request out of the held list and out of the cached
            // profile.
            RemoveUserFromList(_currentApprovedScrollViewItem.GuildMemberActivity);
            var invitationActivity = LT.GuildController.GuildProfile?.GuildInvitationActivities.Find(activity => activity.ActivityID == _currentApprovedScrollViewItem.GuildMemberActivity.ActivityID);
            if (invitationActivity != null)
            {
                ((GuildMemberActivity)invitationActivity).ActivityResult = GuildMemberActivityResultTypes.Approved;
            }
        }
    }

    /// <summary>
    /// Approves the player_ get guild profile.
    /// </summary>
    /// <param name="operationCode">Operation code.</param>
    /// <param name="operationResponse">Operation response.</param>
    /// <param name="isSuccess">If set to <c>true</c> is success.</param>
    private void ApprovePlayer_GetGuildProfile(OperationCode operationCode, OperationResponse operationResponse, bool isSuccess)
    {
        if (operationCode != OperationCode.GetGuildProfile)
        {
            return;
        }

        _log.Warning("ApprovePlayer_GetGuildProfile Response with error code : " + (ErrorCode)operationResponse.ReturnCode);
        // The handler is one-shot: it unsubscribes on the first GetGuildProfile response, whether
        // that response succeeded or failed.
        PhotonGameClient.OperationResponseReceived -= ApprovePlayer_GetGuildProfile;
        if (isSuccess)
        {
            // The Data parameter holds the serialized profile bytes, which ByteStream and the
            // GuildProfile constructor turn into the new cached profile.
            var data = (byte[])operationResponse.Parameters[(byte)ParameterCode.Data];
            var byteStream = new ByteStream(data);
            var guildProfile = new GuildProfile(byteStream);
            LT.GuildController.GuildProfile = guildProfile;
            // _currentApprovedScrollViewItem is read when this response arrives, not when the
            // request was sent.
            var invitationActivity = LT.GuildController.GuildProfile.GuildInvitationActivities.Find(activity => activity.ActivityID == _currentApprovedScrollViewItem.GuildMemberActivity.ActivityID);
            if (invitationActivity != null)
            {
                ((GuildMemberActivity)invitationActivity).ActivityResult = GuildMemberActivityResultTypes.Approved;
            }
        }
        else
        {

            // On failure no profile is cached, so the activity is left unmarked.
            _log.Error("ApprovePlayer_GetGuildProfile > Cannot Obtain Guild Info!");
        }
    }

    /// <summary>
    /// Calls decline player request from Guild controller.
    /// </summary>
    /// <param name="waitingForApprovalItem">Waiting for approval item.</param>
    public void DeclinePlayerRequest(GuildWaitingForApprovalListScrollViewItem waitingForApprovalItem)
    {
        // A decline is tracked in the single current-item field rather than in the approval queue.
        _currentApprovedScrollViewItem = waitingForApprovalItem;
        PhotonGameClient.OperationResponseReceived += DeclinePlayerResponse;
        // The decline is sent by ActivityID, which ties it to this request rather than to the
        // user.
        LT.GuildController.DeclineRequest(waitingForApprovalItem.GuildMemberActivity.ActivityID);
    }

    /// <summary>
    /// Declines the player response.
    /// </summary>
    /// <param name="operationCode">Operation code.</param>
    /// <param name="operationResponse">Operation response.</param>
    /// <param name="isSuccess">If set to <c>true</c> is success.</param>
    private void DeclinePlayerResponse(OperationCode operationCode, OperationResponse operationResponse, bool isSuccess)
    {
        if (operationCode != OperationCode.DeclineGuildActivity)
        {
            return;
        }

        _log.Warning("GuildListController.cs: DeclinePlayerRequest -> OperationResponse: " + (ErrorCode)operationResponse.ReturnCode);
        // The handler removes itself on the first DeclineGuildActivity response.
        PhotonGameClient.OperationResponseReceived -= DeclinePlayerResponse;
        if (isSuccess)
        {
            LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, Loc.Guild_ApplicationDeclined);
            // The activity is marked Declined in the cached profile, so the next rebuild from the
            // profile leaves it out.
            var invitationActivity = LT.GuildController.GuildProfile.GuildInvitationActivities.Find(activity => activity.ActivityID == _currentApprovedScrollViewItem.GuildMemberActivity.ActivityID);
            if (invitationActivity != null)
            {
                ((GuildMemberActivity)invitationActivity).ActivityResult = GuildMemberActivityResultTypes.Declined;
            }
        }
        else
        {
            LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, Loc.InformationScreen_InternalServerError);
        }
    }

    /// <summary>
    /// Gets all waiting for approval data.
    /// </summary>
    public List<GuildMemberActivity> GetAllWaitingForApprovalData()
    {
        // The live list is returned rather than a copy, so a caller's changes alter this window's
        // data.
        return _waitingGuildMembersForApprovalList;
    }

    /// <summary>
    /// Clears all data and calls reset scroll view.
    /// </summary>
    public void ClearAllData()
    {
        // Unlike ResetScrollView, this clears the scroll view at once. The badges are left as they
        // are.
        _waitingGuildMembersForApprovalList.Clear();
        GuildWaitingForApprovalListScrollView.ClearData();
        GuildWaitingForApprovalListScrollView.Reset();
    }

    /// <summary>
    /// Logs the out.
    /// </summary>
    public void LogOut()
    {
        // Logging out only clears the held list and the scroll view.
        ClearAllData();
    }
}
