/*
 * Drives the activity feed tab. It keeps the registered scroll-view items and sorts them, and the
 * grid, newest first by ActivityDate. It also handles the per-item buttons: remove, profile, arena
 * and guild invitation accept. IDs gathered in ReadItemsUniqueIds while the tab is enabled are
 * posted in one request on disable; the completion handler then flags matching activities as read
 * and lowers NewActivityCount. Each server call subscribes a handler to
 * PhotonGameClient.OperationResponseReceived just before the request, and the handler unsubscribes
 * once its own operation code arrives. Accepting a guild invitation runs as a chain: confirmation
 * answer, then window close, then a guild profile fetch whose success joins the guild and deletes
 * the item.
 */
using System;
using System.Collections.Generic;
using LegendaryLibrary.Models.General.Activity;
using UnityEngine;

public class ActivityTabController : MonoBehaviour
{
    public Transform ActivityItemParent;
    public UIGrid GridContainer;
    public UIScrollView ItemsScroll;
    public UILabel NoMessageLabel;

    /// <summary>
    /// Items join through RegisterTabItem, which skips an item already in the list. The list is
    /// reordered by SortActivities and scanned by ID when read marks complete.
    /// </summary>
    public List<ActivityScrollViewItem> ActivityItemList = new List<ActivityScrollViewItem>();

    /// <summary>
    /// Replaced with a new list on every enable and on every DeleteItem call. It holds at most one
    /// ID, and only while a delete request is being posted.
    /// </summary>
    public List<string> DeletedItemsUniqueIds;
    /// <summary>
    /// Emptied on every enable, so IDs from an earlier visit never reach the request sent on the
    /// next disable. It is cleared again after the read completion handler runs.
    /// </summary>
    public List<string> ReadItemsUniqueIds;

    /// <summary>
    /// Tint given to an item's background once the server confirms it as read; alpha 255 is fully
    /// opaque.
    /// </summary>
    public Color32 ReadColor = new Color32(255, 255, 255, 255);
    public Color32 UnReadColor = new Color32(156, 156, 156, 255);

    public ActivityScrollView ActivityScrollView;

    private LegendaryTeam _lt;

    public LegendaryTeam LT
    {
        // Looks up LegendaryTeam.Instance on first access and caches it in _lt for later calls.
        get { return _lt ?? (_lt = LegendaryTeam.Instance); }
    }

    private void Awake()
    {
        // With Custom sorting the grid orders its children through onCustomSort. Every child must
        // carry an ActivityScrollViewItem with an ActivityFeedItem set.
        GridContainer.sorting = UIGrid.Sorting.Custom;
        GridContainer.onCustomSort = (Transform transform1, Transform transform2) =>
        {
            ActivityScrollViewItem a = transform1.GetComponent<ActivityScrollViewItem>();
            ActivityScrollViewItem b = transform2.GetComponent<ActivityScrollViewItem>();

            // Returning -1 when a's date is later puts later dates first. For example, an item
            // dated 10:00 is placed above one dated 09:00, and equal dates keep their relative
            // rank undecided (0).
            if (a.ActivityFeedItem.ActivityDate > b.ActivityFeedItem.ActivityDate)
                return -1;
            if (a.ActivityFeedItem.ActivityDate == b.ActivityFeedItem.ActivityDate)
                return 0;
            return 1;
        };
    }

    private void OnEnable()
    {
        DeletedItemsUniqueIds = new List<string>();
        ReadItemsUniqueIds = new List<string>();

        // Reorders ActivityItemList only; the grid applies its own comparator from Awake.
        SortActivities();

        // The "no message" label is shown only when LT.Activities is empty.
        NoMessageLabel.gameObject.SetActive(LT.Activities.Count <= 0);

        LT.DoAfterFixedUpdate(ActivityScrollView.Reset);
    }

    private void OnDisable()
    {
        NoMessageLabel.gameObject.SetActive(false);

        // A request is sent only if something was read. The completion handler is attached before
        // posting so it is in place when the event fires, and the handler detaches itself.
        if (ReadItemsUniqueIds.Count > 0)
        {
            LT.Game.MarkActivitiesAsReadCompleted += Game_MarkActivitiesAsReadCompleted;
            PhotonGameClient.Instance.PostMarkActivityAsReadRequest(ReadItemsUniqueIds);
        }
    }

    public void RegisterTabItem(ActivityScrollViewItem item)
    {
        if (!ActivityItemList.Contains(item))
        {
            ActivityItemList.Add(item);
        }
    }

    /// <summary>
    /// Closes the information screen first. On success, for every read ID it flags all matching
    /// LT.Activities entries as read and recolors any list item whose own feed item now reports
    /// IsRead. It also decrements NewActivityCount once per ID, so three IDs lower the count by
    /// three whether or not a match was found. On failure it shows a "Failed" information screen.
    /// The ID list is cleared in both cases.
    /// </summary>
    private void Game_MarkActivitiesAsReadCompleted(bool isSuccessful)
    {
        LT.Game.MarkActivitiesAsReadCompleted -= Game_MarkActivitiesAsReadCompleted;

        LT.InformationScreenController.CloseInformationScreen(true);

        if (isSuccessful)
        {
            foreach (string readItemsUniqueId in ReadItemsUniqueIds)
            {
                // Every matching entry is flagged, not just the first.
                for (int index = LT.Activities.Count - 1; index >= 0; index--)
                {
                    if (LT.Activities[index].ActivityID.Equals(readItemsUniqueId))
                    {
                        LT.Activities[index].IsRead = true;
                    }
                }

                for (int index = 0; index < ActivityItemList.Count; index++)
                {
                    if (ActivityItemList[index].ActivityFeedItem.ActivityID.Equals(readItemsUniqueId) && ActivityItemList[index].ActivityFeedItem.IsRead)
                    {
                        ActivityItemList[index].BackgroundSprite.color = ReadColor;
                    }
                }
                LT.CommonUIController.PlayerController.NewActivityCount--;
            }
        }
        else
        {
            LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, "Failed", 0, 0, "InformationScreen_", true);
        }

        ReadItemsUniqueIds.Clear();
    }

    /// <summary>
    /// Shared state for the asynchronous flows. These single fields can track only one pending
    /// guild accept or decline at a time, and the response handlers read
    /// _currentActivityScrollViewItem to know which item to delete.
    /// </summary>
    private LegendaryLibrary.Models.General.Activity.GuildMemberActivity _currentGuildMemberActivityFeedItem;
    private bool _isAcceptedToJoinGuild;
    private ActivityScrollViewItem _currentActivityScrollViewItem;

    /// <summary>
    /// Remove on a guild InviteToJoin item declines on the server first and deletes only when the
    /// response comes back. The other listed guild member types, and Friend and Duel items, are
    /// deleted at once. Unlisted feed types and subtypes do nothing. Arena casts the feed item to
    /// DuelActivity, so it expects a duel item. Gift does nothing.
    /// </summary>
    public void ActivityButtonClicked(ActivityScrollViewItem activityItem, ActivityTabButtonTypes activityTabButtonType)
    {
        switch (activityTabButtonType)
        {
            case ActivityTabButtonTypes.Remove:
                switch (activityItem.ActivityFeedItem.ActivityFeedType)
                {
                    case LegendaryLibrary.Models.General.Activity.ActivityFeedTypes.GuildMember:
                        LegendaryLibrary.Models.General.Activity.GuildMemberActivity activityFeedItem = ((LegendaryLibrary.Models.General.Activity.GuildMemberActivity)activityItem.ActivityFeedItem);
                        switch (activityFeedItem.GuildMemberActivityType)
                        {
                            case GuildMemberActivityTypes.InviteToJoin:
                                // Must be stored before the request, because
                                // DeclineGuildInvitationResponse deletes whatever item this field
                                // holds.
                                _currentActivityScrollViewItem = activityItem;
                                DeclineGuildInvitationRequest(activityFeedItem.GuildID);
                                break;
                            case GuildMemberActivityTypes.MakeAdmin:
                            case GuildMemberActivityTypes.RemoveFromAdminPosition:
                            case GuildMemberActivityTypes.Kick:
                            case GuildMemberActivityTypes.GuildDisbanded:
                            case GuildMemberActivityTypes.UpdateActivity:
                            case GuildMemberActivityTypes.GuildChampionShipCompleted:
                            case GuildMemberActivityTypes.SetMemberPosition:
                            case GuildMemberActivityTypes.Contribution:
                            case GuildMemberActivityTypes.DisplayContributionStatistics:
                                // Passing ActivityId makes DeleteItem post that ID rather than
                                // ActivityFeedItem.ActivityID.
                                DeleteItem(activityItem, activityItem.ActivityId);
                                break;
                        }
                        break;
                    case LegendaryLibrary.Models.General.Activity.ActivityFeedTypes.Friend:
                    case LegendaryLibrary.Models.General.Activity.ActivityFeedTypes.Duel:
                        DeleteItem(activityItem, activityItem.ActivityId);
                        break;
                }
                break;
            case ActivityTabButtonTypes.Profile:
                LT.CommonUIController.PlayerController.OthersProfileButtonClicked(activityItem.UserIDToOpenProfile, activityItem.PlatformUserIDToOpenProfile);
                break;
            case ActivityTabButtonTypes.Arena:
                LT.CommonUIController.PlayerController.StartOfflineDuelBattleClicked(((DuelActivity)activityItem.ActivityFeedItem).UserID, DuelSources.Activity);
                break;
            case ActivityTabButtonTypes.GuildInvitationAccept:
                _currentGuildMemberActivityFeedItem = ((LegendaryLibrary.Models.General.Activity.GuildMemberActivity)activityItem.ActivityFeedItem);
                _currentActivityScrollViewItem = activityItem;
                // Resetting to false means that if the window closes without a confirmation answer
                // arriving, no guild profile is fetched.
                _isAcceptedToJoinGuild = false;

                // Both handlers are attached before the screen opens. The answer is only recorded
                // here; the join acts on it later, when the window-closed event fires.
                Assets.Scripts.GUI.Window.WindowController.WindowClosed += ActivityTabController_WindowClosed;
                LT.InformationScreenController.ConfirmationAnswerSelected += GuildInvitationAccept;
                // A join confirmation is offered only when the player has no guild profile;
                // otherwise an "already in another guild" notice is shown.
                if (LT.GuildController.GuildProfile == null)
                    LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Confirmation, String.Format(Loc.Guild_Join_Confirm, ((LegendaryLibrary.Models.General.Activity.GuildMemberActivity)activityItem.ActivityFeedItem).ProfileSummary.GuildInfo.GuildName), 0, 0, string.Empty, false, Loc.Left_Slide_Menu_AcceptGift, Loc.InformationScreen_CANCEL);
                else
                    LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, Loc.Guild_Join_AlreadyInAnotherGuild, 0, 0, string.Empty, true, string.Empty, string.Empty);
                break;
            case ActivityTabButtonTypes.Gift:
                break;
        }
    }

    /// <summary>
    /// Stores the answer and detaches itself. The join runs later, in
    /// ActivityTabController_WindowClosed.
    /// </summary>
    private void GuildInvitationAccept(bool isOK)
    {
        LT.InformationScreenController.ConfirmationAnswerSelected -= GuildInvitationAccept;

        _isAcceptedToJoinGuild = isOK;
    }

    /// <summary>
    /// Ignores closes of other windows and stays subscribed until the InformationScreenCommon
    /// window closes. If the answer was not an accept it stops there; otherwise it attaches the
    /// response handler and requests the invited guild's profile.
    /// </summary>
    private void ActivityTabController_WindowClosed(Assets.Scripts.GUI.Window.WindowData windowData)
    {
        if (windowData.WindowIdentifier != Assets.Scripts.GUI.Window.WindowIdentifiers.InformationScreenCommon) return;

        Assets.Scripts.GUI.Window.WindowController.WindowClosed -= ActivityTabController_WindowClosed;

        if (!_isAcceptedToJoinGuild)
        {
            return;
        }

        PhotonGameClient.OperationResponseReceived += ActivityTabController_GetGuildProfileOperationResponseReceived;
        LT.GuildController.GetGuildProfile(_currentGuildMemberActivityFeedItem.GuildID);
    }

    /// <summary>
    /// Responds only to GetGuildProfile and then detaches itself. On success it reads the Data
    /// parameter as bytes, builds a GuildProfile from a ByteStream, joins that guild and deletes
    /// the item. On failure, return codes 119, 99 and -4 still delete the item, and any other code
    /// shows an internal server error.
    /// </summary>
    private void ActivityTabController_GetGuildProfileOperationResponseReceived(LegendaryLibrary.Photon.Operations.OperationCode operationCode, ExitGames.Client.Photon.OperationResponse operationResponse, bool isSuccess)
    {
        if (operationCode != LegendaryLibrary.Photon.Operations.OperationCode.GetGuildProfile) return;

        // Logged for every GetGuildProfile response, including successful ones.
        Debug.LogWarning("Get Guild Profile Response with error code : " + (LegendaryLibrary.Photon.Operations.ErrorCode)operationResponse.ReturnCode);

        PhotonGameClient.OperationResponseReceived -= ActivityTabController_GetGuildProfileOperationResponseReceived;

        if (isSuccess)
        {
            byte[] response = (byte[])operationResponse.Parameters[(byte)LegendaryLibrary.Photon.Operations.ParameterCode.Data];
            LegendaryLibrary.ByteStream byteStream = new LegendaryLibrary.ByteStream(response, false);
            LegendaryLibrary.Models.Documents.Guild.GuildProfile guildProfile = new LegendaryLibrary.Models.Documents.Guild.GuildProfile(byteStream);
            LT.GuildController.GuildMainWindowController.GuildProfileWindow.JoinGuild(guildProfile);
            // No ID is passed, so DeleteItem posts the feed item's own ActivityID.
            DeleteItem(_currentActivityScrollViewItem);
        }
        else
        {
            if (operationResponse.ReturnCode == 119 || operationResponse.ReturnCode == 99 || operationResponse.ReturnCode == -4)
            {
                DeleteItem(_currentActivityScrollViewItem);
            }
            else
            {
                LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, Loc.InformationScreen_InternalServerError, 0, 0, string.Empty, true, string.Empty, string.Empty);
            }
        }
    }

    /// <summary>
    /// Attaches the response handler before sending DeclineRequest with the feed item's ActivityID.
    /// </summary>
    private void DeclineJoinGuildRequest(LegendaryLibrary.Models.General.Activity.ActivityFeedItem guildActivityMember)
    {
        PhotonGameClient.OperationResponseReceived += DeclineJoinGuildResponse;
        LT.GuildController.DeclineRequest(guildActivityMember.ActivityID);
    }

    /// <summary>
    /// Responds only to DeclineGuildRequest and detaches itself. On success it deletes
    /// _currentActivityScrollViewItem, so that field must already name the target item.
    /// </summary>
    private void DeclineJoinGuildResponse(LegendaryLibrary.Photon.Operations.OperationCode operationCode, ExitGames.Client.Photon.OperationResponse operationResponse, bool isSuccess)
    {
        if (operationCode != LegendaryLibrary.Photon.Operations.OperationCode.DeclineGuildRequest) return;

        Debug.LogWarning("GuildListController.cs: DeclineJoinGuildResponse -> OperationResponse: " + (LegendaryLibrary.Photon.Operations.ErrorCode)operationResponse.ReturnCode);

        PhotonGameClient.OperationResponseReceived -= DeclineJoinGuildResponse;

        if (isSuccess)
        {
            LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, "Request is declined", 0, 0, string.Empty, true, string.Empty, string.Empty);
            DeleteItem(_currentActivityScrollViewItem);
        }
        else
        {
            LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, Loc.InformationScreen_InternalServerError, 0, 0, string.Empty, true, string.Empty, string.Empty);
        }
    }

    /// <summary>
    /// Attaches the response handler before sending the decline, so the reply is not missed.
    /// </summary>
    public void DeclineGuildInvitationRequest(string guildID)
    {
        PhotonGameClient.OperationResponseReceived += DeclineGuildInvitationResponse;
        LT.GuildController.DeclineGuildInvitation(guildID);
    }

    /// <summary>
    /// Same pattern as the guild profile handler: filter by operation code, detach, then delete on
    /// success or on return codes 119, 99 or -4, and otherwise show an error.
    /// </summary>
    private void DeclineGuildInvitationResponse(LegendaryLibrary.Photon.Operations.OperationCode operationCode, ExitGames.Client.Photon.OperationResponse operationResponse, bool isSuccess)
    {
        if (operationCode != LegendaryLibrary.Photon.Operations.OperationCode.DeclineGuildInvitation) return;

        Debug.LogWarning("GuildListController.cs: DeclineGuildRequest -> OperationResponse: " + (LegendaryLibrary.Photon.Operations.ErrorCode)operationResponse.ReturnCode);

        PhotonGameClient.OperationResponseReceived -= DeclineGuildInvitationResponse;

        if (isSuccess)
        {
            LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, Loc.Guild_Request_Declined, 0, 0, string.Empty, true, string.Empty, string.Empty);
            DeleteItem(_currentActivityScrollViewItem);
        }
        else
        {
            if (operationResponse.ReturnCode == 119 || operationResponse.ReturnCode == 99 || operationResponse.ReturnCode == -4)
            {
                DeleteItem(_currentActivityScrollViewItem);
            }
            else
            {
                LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, Loc.InformationScreen_InternalServerError, 0, 0, string.Empty, true);
            }
        }
    }

    /// <summary>
    /// Removes the activity locally and posts a delete for one ID to the server. NewActivityCount
    /// is lowered only for unread items, matching the read path, which lowers it when an item is
    /// marked. The empty-state label is refreshed at the end.
    /// </summary>
    private void DeleteItem(ActivityScrollViewItem activityItem, string activityItemId = null)
    {
        ActivityScrollViewItem item = activityItem.GetComponent<ActivityScrollViewItem>();

        // Walks backward so that removing an entry does not shift indexes still to be visited.
        // Every entry with the item's ActivityID is removed.
        for (int index = LT.Activities.Count - 1; index >= 0; index--)
        {
            if (LT.Activities[index].ActivityID.Equals(activityItem.ActivityFeedItem.ActivityID))
            {
                LT.Activities.Remove(LT.Activities[index]);
            }
        }

        // Removes by the item's stored Index, then defers the scroll view reset through
        // DoAfterFixedUpdate.
        ActivityScrollView.RemoveItem(item.Index);
        LT.DoAfterFixedUpdate(ActivityScrollView.Reset);

        if (!activityItem.ActivityFeedItem.IsRead)
        {
            LT.CommonUIController.PlayerController.NewActivityCount--;
        }

        DeletedItemsUniqueIds = new List<string>();
        // An explicit activityItemId takes precedence; otherwise the feed item's ActivityID is
        // sent.
        if (activityItemId != null)
        {
            DeletedItemsUniqueIds.Add(activityItemId);
        }
        else
        {
            DeletedItemsUniqueIds.Add(activityItem.ActivityFeedItem.ActivityID);
        }
        PhotonGameClient.Instance.PostDeleteActivitiesRequest(DeletedItemsUniqueIds);
        DeletedItemsUniqueIds.Clear();

        NoMessageLabel.gameObject.SetActive(LT.Activities.Count <= 0);
    }

    /// <summary>
    /// Affects only the order of ActivityItemList, not the on-screen grid.
    /// </summary>
    public void SortActivities()
    {
        ActivityItemList.Sort(SortActivityTabsByDate);
    }

    /// <summary>
    /// Comparison for List.Sort that puts later ActivityDate values first: it returns -1 when x is
    /// later, 0 when equal and 1 otherwise.
    /// </summary>
    public int SortActivityTabsByDate(ActivityScrollViewItem x, ActivityScrollViewItem y)
    {
        if (x.ActivityFeedItem.ActivityDate > y.ActivityFeedItem.ActivityDate)
            return -1;
        if (x.ActivityFeedItem.ActivityDate == y.ActivityFeedItem.ActivityDate)
            return 0;
        return 1;
    }
}
