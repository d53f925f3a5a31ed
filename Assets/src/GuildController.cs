/*
 * Keeps the signed-in user's guild state on the client and talks to the game server about it
 * through Photon operation requests. The cached guild profile, the gift list and a per-user
 * gift-limit table stored in PlayerPrefs are updated as server responses and activity-feed events
 * arrive, and the guild windows and tab bar are redrawn to match. Feed and chat handlers are
 * attached in OnEnable. The gift and profile response handlers subscribe to
 * PhotonGameClient.OperationResponseReceived just before their request and detach themselves when
 * a response with their operation code comes back. GuildProfile and CurrentUserGuildRank read
 * through to LT.UserData.GuildInfo, so a profile is visible only while that record holds a
 * non-empty GuildID.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Dranolio.PanLog;
using Assets.Scripts.GUI.Window;
using ExitGames.Client.Photon;
using LegendaryLibrary;
using LegendaryLibrary.Models.Documents.Guild;
using LegendaryLibrary.Models.General.Activity;
using LegendaryLibrary.Models.General.RewardData;
using LegendaryLibrary.Models.General.SocialData;
using LegendaryLibrary.Photon.Operations;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// As a MonoBehaviour, Awake must run before the dictionaries, ColorDict or _tabObjectChangeAmount
/// are used. Awake reads GuildTabController.TabObjects[0], so that inspector reference must be
/// assigned.
/// </summary>
public class GuildController : MonoBehaviour
{
    /// <summary>
    /// Key of the single array inside the saved JSON object. Each element is an object holding the
    /// two keys below, for example {"UserID": id, "ExpiresAt": date text}.
    /// </summary>
    private const string GuildLimitedUsersArrayName = "GuildGiftLimitedUsers";
    private const string GuildLimitedUsersUserIDIdentifier = "UserID";
    /// <summary>
    /// The expiry is written with DateTime.ToString and read back with DateTime.Parse, so both
    /// follow the current culture's date format.
    /// </summary>
    private const string GuildLimitedUsersExpiresAtIdentifier = "ExpiresAt";

    #region Variables
    /// <summary>
    /// Logger tagged with this class. The gift and feature handlers send their trace lines through
    /// it.
    /// </summary>
    private readonly PanLog _log = new PanLog("GuildController", DebugLevels.Error);
    /// <summary>
    /// Local position of tab 5 when tabs 3 and 4 are hidden for a Peon. It sits 150 units above the
    /// Admin/Moderator position (113.2 versus -36.8), which fills the space the two hidden tabs
    /// leave.
    /// </summary>
    private readonly Vector2 _peonGuildActivitiesPosition = new Vector2(313.5f,113.2f);
    private readonly Vector2 _adminModeratorGuildActivitiesPosition = new Vector2(313.5f,-36.8f);
    public GuildMainWindowController GuildMainWindowController;
    public GuildListWindowController GuildListWindowController;
    public PanTabController GuildTabController;
    public FlagCustomizationController FlagCustomizationController;
    public Window_Guild_GuildChat GuildChatWindow;
    public Window_Guild_WaitingForApprovalList WaitingForApprovalListListWindow;
    public Window_Guild_GuildActivities GuildActivitiesWindow;
    public Window_Guild_PlayerList GuildPlayerListWindow;
    public GuildSettings GuildSettings;
    /// <summary>
    /// Filled in Awake. PlaceFlagVisual indexes it directly, so a GuildColors value missing from
    /// the table throws KeyNotFoundException there.
    /// </summary>
    public Dictionary<GuildColors, Color> ColorDict;
    public UILabel LabelCommonGuildTitle;
    public UILabel LabelCommonNoObjectTitle;

    /// <summary>
    /// Overwritten in Awake, so any inspector value is replaced. PlaceFlagVisual uses it to tint
    /// the flag's background sprite.
    /// </summary>
    public Color FlagBackgroundColor;
    /// <summary>
    /// Raised through FireGetUserGuildProfileCompleted with (true, profile) on a successful profile
    /// fetch, or (false, null) on failure. It is not raised when the server reports
    /// NoUserGuildInformation.
    /// </summary>
    public event Action<bool, GuildProfile> GetUserGuildProfileCompleted;

    public Transform GuildWindowsTransform;
    /// <summary>
    /// Height of the first tab's sprite minus 5, computed in Awake. When the user has no guild, the
    /// tab bar is moved up by this much; for example, a 60-unit sprite moves it 55 units.
    /// </summary>
    private int _tabObjectChangeAmount;
    /// <summary>
    /// Set while GetGuildProfileCoroutine is counting down, so another start of that coroutine
    /// exits at once. It is cleared before the coroutine requests the profile again, so the next
    /// countdown can begin.
    /// </summary>
    private bool _isCoroutineWorking;
    private bool _checkGuildActivities;
    /// <summary>
    /// Countdown length in minutes for GetGuildListCoroutine, which multiplies it by 60 and waits
    /// one second per step; 3 gives 180 waits.
    /// </summary>
    public int GetGuildListCoroutineTime = 3;
    /// <summary>
    /// PlayerPrefs key for the gift-limit table, built from the user ID when user data arrives. It
    /// stays null until then.
    /// </summary>
    private string _guildLimitedUsersSaveFileName;
    /// <summary>
    /// Stamped by GetGuildProfile each time a profile request is sent. GetGuildProfileCoroutine
    /// starts its ten-minute countdown from this value's Minute.
    /// </summary>
    public DateTime LastGuildProfileUpdateTime;
    #endregion
    #region Properties
    private LegendaryTeam _lt;
    public LegendaryTeam LT
    {
        // Caches the LegendaryTeam singleton on first access, so later reads skip the Instance
        // lookup.
        get { return _lt ?? (_lt = LegendaryTeam.Instance); }
    }
    private GuildRanks _currentUserGuildRank;
    /// <summary>
    /// The getter reads only LT.UserData.GuildInfo and reports Peon whenever there is no user data,
    /// no GuildInfo or an empty GuildID. The setter stores the backing field, copies the value into
    /// GuildInfo, and rebuilds the tab bar if the guild window is open.
    /// </summary>
    public GuildRanks CurrentUserGuildRank
    {
        get
        {
            if (LT.UserData == null || LT.UserData.GuildInfo == null || string.IsNullOrEmpty(LT.UserData.GuildInfo.GuildID)) return GuildRanks.Peon;

            return LT.UserData.GuildInfo.GuildRank;
        }
        set
        {
            _currentUserGuildRank = value;
            // A non-null GuildProfile implies LT.UserData and GuildInfo are non-null, because the
            // GuildProfile getter checks both. That guards the dereference on the next line.
            if (GuildProfile != null)
            {
                LT.UserData.GuildInfo.GuildRank = _currentUserGuildRank;
            }

            // Tabs are rearranged only while the guild window is showing. Otherwise the layout is
            // set when the window is next arranged.
            if (WindowController.Instance.IsWindowOpened(WindowIdentifiers.Guild))
            {
                ArrangeTabButtonsForCurrentUser();
            }
        }
    }

    private GuildTabObjects _currentWindow;

    /// <summary>
    /// Maps the selected tab object back to an enum value by position: index 0 is MainWindow, 1 is
    /// OtherGuildDetails, 2 is GuildChat and 4 is GuildPlayerList. Any other selection, tab 3 or 5
    /// included, reports GuildApproval.
    /// </summary>
    public GuildTabObjects CurrentWindow
    {
        get
        {
            if (GuildTabController.CurrentSelectedTabObject == GuildTabController.TabObjects[0])
                return GuildTabObjects.MainWindow;
            if (GuildTabController.CurrentSelectedTabObject == GuildTabController.TabObjects[1])
                return GuildTabObjects.OtherGuildDetails;
            if (GuildTabController.CurrentSelectedTabObject == GuildTabController.TabObjects[2])
                return GuildTabObjects.GuildChat;
            if (GuildTabController.CurrentSelectedTabObject == GuildTabController.TabObjects[4])
                return GuildTabObjects.GuildPlayerList;

            return GuildTabObjects.GuildApproval;
        }
    }


    private GuildProfile _guildProfile;

    /// <summary>
    /// The getter hides the stored profile whenever GuildInfo has no GuildID, so assigning a
    /// profile has no visible effect until GuildInfo carries an ID. The setter copies the profile's
    /// ID and name into GuildInfo, or empty strings for null. It only stores the field when user
    /// data or GuildInfo is missing.
    /// </summary>
    public GuildProfile GuildProfile
    {
        get
        {
            return (LT.UserData == null ||
                    LT.UserData.GuildInfo == null ||
                    string.IsNullOrEmpty(LT.UserData.GuildInfo.GuildID)
                        ? null
                        : _guildProfile);
        }
        set
        {
            _guildProfile = value;
            if (LT.UserData == null || LT.UserData.GuildInfo == null)
            {
                return;
            }

            LT.UserData.GuildInfo.GuildID = _guildProfile != null ? _guildProfile.GuildID : string.Empty;
            LT.UserData.GuildInfo.GuildName = _guildProfile != null ? _guildProfile.Name : string.Empty;
        }
    }


    /// <summary>
    /// Profile of a guild other than the user's own. It is not tied to LT.UserData, so it stays
    /// readable without a guild ID.
    /// </summary>
    public GuildProfile OtherGuildProfile { get; set; }

    /// <summary>
    /// Unclaimed guild gifts keyed by RewardID. This class adds entries in GetGuildGiftsResponse
    /// and clears them in LogOut.
    /// </summary>
    public Dictionary<string, UserRewardWrapper> GuildGifts { get; set; }

    /// <summary>
    /// Maps a user ID to the time that user's gift limit expires. It is filled from PlayerPrefs by
    /// LoadLimitedUsers, which keeps the later expiry when a user appears more than once.
    /// </summary>
    public Dictionary<string, DateTime> GuildGiftFriendsLimitedUsers { get; set; }
    #endregion

    private Dictionary<string, GuildMemberSummary> _members;
    public Dictionary<string, GuildMemberSummary> Members
    {
        get
        {
            // The lookup is rebuilt on every read from the current GuildProfile.Members, and is
            // null when there is no profile. ToDictionary throws if two members share a UserID.
            if (GuildProfile != null && GuildProfile.Members != null)
            {
                _members = (GuildProfile.Members.ToDictionary(p => p.ProfileSummary.UserID, p => p));
            }
            else
            {
                _members = null;
            }

            return _members;
        }
    }

    #region Unity Events

    /// <summary>
    /// Assigning null through the GuildProfile property also blanks GuildInfo.GuildID and GuildName
    /// if user data already exists at this point.
    /// </summary>
    private void Awake()
    {

        GuildProfile = null;
        OtherGuildProfile = null;
        GuildGifts = new Dictionary<string, UserRewardWrapper>();
        GuildGiftFriendsLimitedUsers = new Dictionary<string, DateTime>();

        FlagBackgroundColor = new Color(0.3010f, 0.0941f, 0.0f);
        // Reads the first tab's sprite height, so GuildTabController and its first tab object must
        // already be set up when Awake runs.
        _tabObjectChangeAmount = GuildTabController.TabObjects[0].TabObjectUiSprite.height - 5;
        // Lookup from the guild colour enum to the tint used for flag and icon sprites. The
        // three-argument Color constructor gives every entry full alpha.
        ColorDict = new Dictionary<GuildColors, Color>
        {
            {GuildColors.Black, new Color(0.2190f, 0.2190f, 0.2190f)},
            {GuildColors.Blue, new Color(0.145f, 0.29f, 0.36f)},
            {GuildColors.Green, new Color(0.145f, 0.2f, 0.203f)},
            {GuildColors.Olive, new Color(0.349f, 0.298f, 0.25f)},
            {GuildColors.Orange, new Color(0.384f, 0.29f, 0.188f)},
            {GuildColors.Red, new Color(0.349f, 0.082f, 0.058f)},
            {GuildColors.Purple, new Color(0.25f, 0.176f, 0.223f)},
            {GuildColors.Pink, new Color(0.623f, 0.305f, 0.415f)},
            {GuildColors.White, new Color(0.701f, 0.701f, 0.698f)},
            {GuildColors.Gold, new Color(0.831f, 0.686f, 0.216f)},
            {GuildColors.DarkPurple, new Color(0.188f, 0.098f, 0.204f)},

            {GuildColors.LowOpacityBlue, new Color(0.145f, 0.2900f, 0.36f)},
            {GuildColors.LowOpacityGreen, new Color(0.631f, 0.80f, 0.4110f)},
            {GuildColors.LowOpacityOlive, new Color(0.843f, 0.780f, 0.686f)},
            {GuildColors.LowOpacityOrange, new Color(1f, 0.882f, 0.705f)},
            {GuildColors.LowOpacityRed, new Color(0.568f, 0.0f, 0.003f)},
            {GuildColors.LowOpacityPurple, new Color(0.494f, 0.305f, 0.549f)},
            {GuildColors.LowOpacityPink, new Color(0.909f, 0.568f, 0.619f)},

        };
    }


    /// <summary>
    /// Attaches the feed, chat and user-data handlers each time the component is enabled. LT.Game
    /// and LT.ChatController must exist by then.
    /// </summary>
    private void OnEnable()
    {
        _checkGuildActivities = false;
        LT.Game.GuildFeaturesChangedActivityFeedReceived += GuildController_GuildFeaturesChangedActivityFeedReceived;
        LT.Game.GuildGiftActivityFeedReceived += GuildController_GuildGiftActivityFeedReceived;
        LT.Game.GuildActivityFeedItemReceived += Game_GuildActivityFeedItemReceived;
        LT.ChatController.ReconnectedToChat += ChatController_ReconnectedToChat;
        LT.Game.UserDataReceived += GuildController_UserDataReceived;
    }


    /// <summary>
    /// After a chat reconnect, joins the guild chat channel again, named by the guild ID. Nothing
    /// happens when the user has no guild ID.
    /// </summary>
    private void ChatController_ReconnectedToChat()
    {
        if (LT.UserData == null)
           return;

        if (LT.UserData.GuildInfo != null && !string.IsNullOrEmpty(LT.UserData.GuildInfo.GuildID))
            LT.ChatController.SubscribeToChannel(LT.UserData.GuildInfo.GuildID);
    }
    #endregion

    #region

    /// <summary>
    /// Handles a batch of feature-changed items. Each item from the user's own guild whose
    /// ActivityID is not yet in GuildActivities is applied to the profile and appended. Because
    /// items are appended inside the loop, a repeated ActivityID later in the same batch is skipped
    /// too. The flag is redrawn once after the loop if anything was new.
    /// </summary>
    private void GuildController_GuildFeaturesChangedActivityFeedReceived(
        List<GuildFeaturesChangedActivity> activityFeedItems)
    {
        if (GuildProfile == null)
            return;

        _log.Warning("Guild Features Activity Feed Item Received ");

        int newActivityCount = 0;

        foreach (GuildFeaturesChangedActivity b in activityFeedItems)
        {
            // Check that this activity is in this guild
            GuildFeaturesChangedActivity guildFeaturesChangedActivity = b;
            if (b.GuildID != LT.UserData.GuildInfo.GuildID ||
                GuildProfile.GuildActivities.Find(activity => activity.ActivityID == guildFeaturesChangedActivity.ActivityID) !=
                null)
            {
                // Activity of another guild or already known
            }
            else
            {
                // Activity types outside these three cases are still appended and counted, but no
                // profile field changes.
                switch (b.GuildFeaturesChangedActivityType)
                {
                    case GuildFeaturesChangedActivityTypes.Visuals:
                        GuildProfile.Visuals = b.GuildVisuals;
                        break;
                    case GuildFeaturesChangedActivityTypes.Description:
                        GuildProfile.GuildDescription = b.GuildDescription;
                        break;
                    case GuildFeaturesChangedActivityTypes.Privacy:
                        GuildProfile.IsPrivate = b.GuildPrivacy;
                        break;
                }

                GuildProfile.GuildActivities.Add(b);

                newActivityCount++;
            }
        }

        if (newActivityCount > 0)
        {
            // Only the flag visuals are pushed to the window here, even when the batch changed the
            // description or privacy.
            GuildMainWindowController.GuildProfileWindow.UpdateFeatureVisuals(GuildProfile.Visuals);
        }
    }

    /// <summary>
    /// Any single item for the user's own guild triggers one full refetch of the gift list; the
    /// loop stops at the first match. LT.UserData.GuildInfo must be non-null when this runs.
    /// </summary>
    private void GuildController_GuildGiftActivityFeedReceived(
        List<GuildGiftActivity> activityFeedItems)
    {
        _log.Warning("Guild Gift Activity Feed Item Received");
        bool giftResetRequired = false;

        foreach (var b in activityFeedItems)
        {
            // Check that this activity is in this guild
            if (b.GuildID != LT.UserData.GuildInfo.GuildID)
            {
                continue;
            }

            giftResetRequired = true;
            break;
        }

        if (giftResetRequired)
        {
            GetGuildGiftsList();
        }
    }

    /// <summary>
    /// Applies one activity-feed item to the cached profile. Along the way it sorts the item into
    /// three local lists: approval-list changes, player-list changes and activity-window entries.
    /// The item is appended to GuildActivities, and the windows are refreshed, only if a profile
    /// still exists after the switch. For example, a Kicked item for the user clears the profile
    /// and so causes no refresh.
    /// </summary>
    private void Game_GuildActivityFeedItemReceived(bool isSuccessful, ActivityFeedItem activityFeedItem)
    {
        if (!isSuccessful || activityFeedItem == null)
            return;

        bool usrDataNeedUpdate = false;
        int newActivityCount = 0;
        List<GuildMemberActivity> newRequestActivities = new List<GuildMemberActivity>();
        List<GuildMemberActivity> newMemberActivities = new List<GuildMemberActivity>();
        List<ActivityFeedItem> newActivityFeedItems = new List<ActivityFeedItem>();

        switch (activityFeedItem.ActivityFeedType)
        {
            case ActivityFeedTypes.Guild:

                // Check that this activity is in this guild
                var guildMemberActivity = (GuildMemberActivity) activityFeedItem;
                // With a profile, the item is dropped if its ActivityID is already known or it
                // belongs to another guild. Without a profile, only PlayerJoinedGuild passes. For
                // example, a RequestedInvitation arriving before the profile loads returns here.
                if (GuildProfile != null && (GuildProfile.GuildActivities.Find(item => item.ActivityID == activityFeedItem.ActivityID) != null ||
                                             guildMemberActivity.ProfileSummary.GuildInfo.GuildID !=
                                             GuildProfile.GuildID) ||
                    GuildProfile == null && guildMemberActivity.GuildMemberActivityType != GuildMemberActivityTypes.PlayerJoinedGuild)
                {
                    return;
                }

                switch (guildMemberActivity.GuildMemberActivityType)
                {
                    case GuildMemberActivityTypes.RequestedInvitation:
                        newRequestActivities.Add(guildMemberActivity);
                        break;
                    case GuildMemberActivityTypes.InvitedPlayer:
                        // newRequestActivities is created fresh for each call, so at this point it
                        // holds only this item, and both badges show "1".
                        LT.GuildController.GuildProfile.GuildInvitationActivities.Add(activityFeedItem);
                        newRequestActivities.Add(guildMemberActivity);
                        if (newRequestActivities.Count > 0 && LT.UserData.GuildInfo != null && LT.UserData.GuildInfo.GuildRank != GuildRanks.Peon)
                        {
                            // Tab 3 is the tab that ArrangeTabButtonsForCurrentUser shows only to
                            // Admin and Moderator. Its badge and the main-menu exclamation mark
                            // are lit only for users above Peon.
                            LT.GuildController.GuildTabController.TabObjects[3].TabNotificationSprite.gameObject.SetActive(true);
                            LT.GuildController.GuildTabController.TabObjects[3].TabNotificationSprite.transform.GetChild(0).GetComponent<UILabel>().text = newRequestActivities.Count.ToString();
                            if (newRequestActivities.Count > 0)
                            {
                                LT.MainMenuController.GuildWaitingForApprovalExclamation.gameObject.SetActive(true);
                                LT.MainMenuController.GuildWaitingForApprovalExclamation.GetChild(0).GetComponent<UILabel>().text = newRequestActivities.Count.ToString();
                            }
                            else
                            {
                                LT.MainMenuController.GuildWaitingForApprovalExclamation.gameObject.SetActive(false);
                            }
                        }
                        else
                        {
                            LT.GuildController.GuildTabController.TabObjects[3].TabNotificationSprite.gameObject.SetActive(false);
                            LT.MainMenuController.GuildWaitingForApprovalExclamation.gameObject.SetActive(false);
                        }
                        break;
                    // Every entry for this user still marked Waiting is set to Authorized and
                    // taken off the approval list, not just the first. The list is then redrawn
                    // from the updated data.
                    case GuildMemberActivityTypes.AuthorizedMember:
                        newRequestActivities.Add(guildMemberActivity);
                        var allWaitings = WaitingForApprovalListListWindow.GetAllWaitingForApprovalData();
                        for (int i = allWaitings.Count - 1; i >= 0; i--)
                        {
                            if (allWaitings[i].ActivityResult == GuildMemberActivityResultTypes.Waiting &&
                                allWaitings[i].ProfileSummary.UserID == guildMemberActivity.ProfileSummary.UserID)
                            {
                                allWaitings[i].ActivityResult = GuildMemberActivityResultTypes.Authorized;
                                WaitingForApprovalListListWindow.RemoveUserFromList(allWaitings[i]);
                            }
                        }
                        WaitingForApprovalListListWindow.UpdateWaitingUsersList(allWaitings);
                        break;
                    case GuildMemberActivityTypes.RejectedInvitation:
                        break;
                    // Adds the member with zero support and adds their team score to the guild
                    // score. For example, a guild at 1200 gaining a 300-score member becomes 1500.
                    // LeftGuild and Kicked reverse this by subtracting the score carried in their
                    // own activity.
                    case GuildMemberActivityTypes.Joined:
                    case GuildMemberActivityTypes.AcceptedInvitation:
                        GuildProfile.Members.Add(new GuildMemberSummary
                        {
                            ProfileSummary = guildMemberActivity.ProfileSummary,
                            SupportInLastTimespan = 0
                        });
                        GuildProfile.MemberCount += 1;
                        GuildProfile.GuildScore += guildMemberActivity.ProfileSummary.TeamScore;
                        if (!newMemberActivities.Contains(guildMemberActivity))
                            newMemberActivities.Add(guildMemberActivity);

                        if (!newActivityFeedItems.Contains(guildMemberActivity))
                            newActivityFeedItems.Add(guildMemberActivity);
                        break;
                    // Handles two cases. When the joining player is the current user, a blank
                    // profile is created and the real one is loaded by the refresh at the end.
                    // When it is someone else, they are added like Joined, and any Waiting
                    // approval entry for them becomes Invited.
                    case GuildMemberActivityTypes.PlayerJoinedGuild:
                        if (LT.UserData.UserId == guildMemberActivity.ProfileSummary.UserID)
                        {
                            GuildProfile = new GuildProfile
                            {
                                GuildActivities = new List<ActivityFeedItem>(),
                                Members = new List<GuildMemberSummary>()
                            };
                            // GuildInfo is replaced after the blank profile is assigned. The
                            // GuildProfile getter only returns the new profile once this GuildInfo
                            // carries a GuildID, and the rank setter on the next lines writes into
                            // this same object.
                            LT.UserData.GuildInfo = guildMemberActivity.ProfileSummary.GuildInfo;
                            LT.ChatController.SubscribeToChannel(guildMemberActivity.ProfileSummary.GuildInfo.GuildID);
                            CurrentUserGuildRank = guildMemberActivity.ProfileSummary.GuildInfo.GuildRank;
                            // Forces GetOrInitializeGuildProfile at the end whatever tab is
                            // selected, and passes the flag through so the window can reload user
                            // data.
                            usrDataNeedUpdate = true;
                        }
                        else
                        {
                            GuildProfile.Members.Add(new GuildMemberSummary
                            {
                                ProfileSummary = guildMemberActivity.ProfileSummary,
                                SupportInLastTimespan = 0
                            });
                            GuildProfile.MemberCount++;
                            GuildProfile.GuildScore += guildMemberActivity.ProfileSummary.TeamScore;
                            allWaitings = WaitingForApprovalListListWindow.GetAllWaitingForApprovalData();
                            for (int i = allWaitings.Count - 1; i >= 0; i--)
                            {
                                if (allWaitings[i].ActivityResult == GuildMemberActivityResultTypes.Waiting &&
                                    allWaitings[i].ProfileSummary.UserID == guildMemberActivity.ProfileSummary.UserID)
                                {
                                    allWaitings[i].ActivityResult = GuildMemberActivityResultTypes.Invited;
                                    WaitingForApprovalListListWindow.RemoveUserFromList(allWaitings[i]);
                                }
                            }
                            WaitingForApprovalListListWindow.UpdateWaitingUsersList(allWaitings);
                        }
                        
                        if (!newActivityFeedItems.Contains(guildMemberActivity))
                            newActivityFeedItems.Add(guildMemberActivity);

                        break;
                    // Removes the first member whose UserID matches, adjusts count and score once,
                    // and stops searching.
                    case GuildMemberActivityTypes.LeftGuild:


                        // Delete current GuildProfile.Members in GuildProfile
                        for (int i = GuildProfile.Members.Count - 1; i >= 0; i--)
                        {
                            if (GuildProfile.Members[i].ProfileSummary.UserID == guildMemberActivity.ProfileSummary.UserID)
                            {
                                GuildProfile.Members.Remove(GuildProfile.Members[i]);
                                GuildProfile.MemberCount--;
                                GuildProfile.GuildScore -= guildMemberActivity.ProfileSummary.TeamScore;

                                if (!newMemberActivities.Contains(guildMemberActivity))
                                    newMemberActivities.Add(guildMemberActivity);

                                break;
                            }
                        }

                        if (!newActivityFeedItems.Contains(guildMemberActivity))
                            newActivityFeedItems.Add(guildMemberActivity);
                        break;
                    // Unlike LeftGuild, the loop does not stop after a match, so every member
                    // entry with this UserID is removed and each removal lowers the count and
                    // score.
                    case GuildMemberActivityTypes.Kicked:


                        // Delete current GuildProfile.Members in GuildProfile
                        for (int i = LT.GuildController.GuildProfile.Members.Count - 1; i >= 0; i--)
                        {
                            if (GuildProfile.Members[i].ProfileSummary.UserID == guildMemberActivity.ProfileSummary.UserID)
                            {
                                GuildProfile.Members.Remove(GuildProfile.Members[i]);
                                GuildProfile.MemberCount--;
                                GuildProfile.GuildScore -= guildMemberActivity.ProfileSummary.TeamScore;

                                if (!newMemberActivities.Contains(guildMemberActivity))
                                    newMemberActivities.Add(guildMemberActivity);

                                if (!newActivityFeedItems.Contains(guildMemberActivity))
                                    newActivityFeedItems.Add(guildMemberActivity);
                            }
                        }

                        // The channel is left before SetUserDataAndGuildProfile(null) runs,
                        // because that call blanks GuildInfo.GuildID, which the unsubscribe needs
                        // as the channel name.
                        if (!string.IsNullOrEmpty(LT.UserData.GuildInfo.GuildID) && guildMemberActivity.ProfileSummary.UserID == LT.UserData.UserId)
                        {
                            LT.ChatController.UnsubscribeFromChannel(LT.UserData.GuildInfo.GuildID);
                            LT.ChatController.ClearGuildChatList();
                            SetUserDataAndGuildProfile(null);
                            WindowController.Instance.CloseChildWindow(WindowIdentifiers.Guild);

                            if (!newActivityFeedItems.Contains(guildMemberActivity))
                                newActivityFeedItems.Add(guildMemberActivity);
                        }

                        break;
                    // For the current user, the rank goes through the CurrentUserGuildRank setter,
                    // which writes GuildInfo and rearranges tabs, and a profile reload is flagged.
                    // For anyone else, every matching member summary gets the new rank in place.
                    case GuildMemberActivityTypes.PlayerGuildRankChanged:

                        if (LT.UserData.UserId == guildMemberActivity.ProfileSummary.UserID)
                        {
                            CurrentUserGuildRank = guildMemberActivity.ProfileSummary.GuildInfo.GuildRank;
                            usrDataNeedUpdate = true;
                        }
                        else
                        {
                            var members =
                                GuildProfile.Members.FindAll(member =>
                                                                member.ProfileSummary.UserID ==
                                                                guildMemberActivity.ProfileSummary.UserID);

                            foreach (var guildMemberSummary in members)
                            {
                                guildMemberSummary.ProfileSummary.GuildInfo.GuildRank =
                                    guildMemberActivity.ProfileSummary.GuildInfo.GuildRank;
                            }
                        }
                        if (!newMemberActivities.Contains(guildMemberActivity))
                            newMemberActivities.Add(guildMemberActivity);

                        if (!newActivityFeedItems.Contains(guildMemberActivity))
                            newActivityFeedItems.Add(guildMemberActivity);
                        break;
                }
                break;
            // Only the guild ID is checked here, and the item always goes to the activity window.
            // Visuals, description or privacy is applied to the profile according to the type;
            // other types change nothing.
            case ActivityFeedTypes.GuildFeaturesChanged:

                GuildFeaturesChangedActivity acInfo = (GuildFeaturesChangedActivity)activityFeedItem;
                if (GuildProfile == null || acInfo.GuildID != GuildProfile.GuildID)
                {
                    return;
                }
                if (!newActivityFeedItems.Contains(acInfo))
                    newActivityFeedItems.Add(acInfo);

                if (acInfo.GuildFeaturesChangedActivityType == GuildFeaturesChangedActivityTypes.Visuals)
                {
                    LT.GuildController.GuildProfile.Visuals = ((GuildFeaturesChangedActivity)activityFeedItem).GuildVisuals;
                }
                else if (acInfo.GuildFeaturesChangedActivityType == GuildFeaturesChangedActivityTypes.Description)
                {
                    LT.GuildController.GuildProfile.GuildDescription = ((GuildFeaturesChangedActivity)activityFeedItem).GuildDescription;
                }
                else if (acInfo.GuildFeaturesChangedActivityType == GuildFeaturesChangedActivityTypes.Privacy)
                {
                    LT.GuildController.GuildProfile.IsPrivate = ((GuildFeaturesChangedActivity)activityFeedItem).GuildPrivacy;
                }
                
                break;
        }

        // The item itself is appended once, after the switch, for every case that reaches here
        // with a profile still present.
        if (GuildProfile != null)
        {
            GuildProfile.GuildActivities.Add(activityFeedItem);
            newActivityCount++;
        }


        if (newActivityCount > 0)
        {
            // Each list is pushed to its window only when non-empty; for example, a
            // PlayerGuildRankChanged item redraws the player list and the activity feed but not
            // the approval list.
            if (newRequestActivities.Count > 0)
            {
                WaitingForApprovalListListWindow.UpdateWaitingUsersList(newRequestActivities);
            }

            if (newMemberActivities.Count > 0)
            {
                GuildPlayerListWindow.SetPlayerList();
             }

            if (newActivityFeedItems.Count > 0)
            {
                // The unseen-activity counter grows by the number of items collected. Each item is
                // added to the list at most once because of the Contains checks above.
                GuildActivitiesWindow.NewGuildActivityCount += newActivityFeedItems.Count;
                GuildActivitiesWindow.UpdateGuildActivitiesList(newActivityFeedItems);
            }

            // The profile window is refreshed only when the main or other-guild tab is showing, or
            // when the current user's own membership or rank changed.
            if (CurrentWindow == GuildTabObjects.MainWindow || CurrentWindow == GuildTabObjects.OtherGuildDetails || usrDataNeedUpdate)
            {
                GuildMainWindowController.GuildProfileWindow.GetOrInitializeGuildProfile(true, string.Empty, usrDataNeedUpdate);
            }

        }
    }

    /// <summary>
    /// Copies eight summary fields from a full profile. A null argument throws
    /// NullReferenceException.
    /// </summary>
    public GuildSummary ConvertGuildProfileToGuildSummary(GuildProfile guildProfileToConvert)
    {
        return new GuildSummary
        {
            GuildDescription = guildProfileToConvert.GuildDescription,
            GuildID = guildProfileToConvert.GuildID,
            IsPrivate = guildProfileToConvert.IsPrivate,
            GuildScore = guildProfileToConvert.GuildScore,
            Name = guildProfileToConvert.Name,
            MemberCount = guildProfileToConvert.MemberCount,
            Visuals = guildProfileToConvert.Visuals,
            MemberLimit = guildProfileToConvert.MemberLimit
        };
    }


    /// <summary>
    /// Sends name, description, privacy flag and the flag visual currently held by the edit-flag
    /// window as a single Important request.
    /// </summary>
    public void CreateGuild(string guildName, string guildDescription, bool isPrivate)
    {
        var serializedVisual = LT.GuildController.FlagCustomizationController.Window_EditFlag.GetFlagVisual();
        PhotonGameClient.Instance.SendOperationRequest(OperationCode.CreateGuild,
                                                     new Dictionary<byte, object>
                                                         {
                                                             { (byte) ParameterCode.GuildName, guildName },
                                                             { (byte) ParameterCode.GuildDescription, guildDescription},
                                                             { (byte) ParameterCode.IsPrivate, isPrivate },
                                                             { (byte) ParameterCode.GuildVisual, serializedVisual}
                                                         },
                                                 RequestTypes.Important);
    }

    /// <summary>
    /// Stamps the request time before starting the refresh coroutine, so the coroutine counts from
    /// this request. The coroutine is started by name so StopCoroutine can stop it by the same
    /// string.
    /// </summary>
    public void GetGuildProfile(string guildID)
    {
        LastGuildProfileUpdateTime = LegendaryTeamUtils.LTDateTimeNow;
        StartCoroutine("GetGuildProfileCoroutine");
        PhotonGameClient.Instance.SendOperationRequest(OperationCode.GetGuildProfile,
                                                     new Dictionary<byte, object>
                                                         {
                                                             {(byte) ParameterCode.GuildID, guildID}
                                                         },
                                                 RequestTypes.Important);
    }

    /// <summary>
    /// Refreshes the user's own guild profile about every ten minutes. It exits at once if there is
    /// no profile or a countdown is already running. Otherwise it waits ten one-minute steps and
    /// checks for the profile each step. It then subscribes the response handler and calls
    /// GetGuildProfile, which starts the next countdown. For example, a Minute of 57 gives counter
    /// 57 and target 67, so ten waits, because the arithmetic is on plain ints and does not wrap at
    /// 60.
    /// </summary>
    private IEnumerator GetGuildProfileCoroutine()
    {

        if (GuildProfile == null)
        {
            StopCoroutine("GetGuildProfileCoroutine");
            yield break;
        }
        if (_isCoroutineWorking) yield break;

        int minuteCounter = LastGuildProfileUpdateTime.Minute;
        int targetMinute = LastGuildProfileUpdateTime.Minute + 10;
        if (LastGuildProfileUpdateTime.Minute >= targetMinute)
        {
            PhotonGameClient.OperationResponseReceived += GetGuildProfileForTheFirstTimeResponse;
            GetGuildProfile(GuildProfile.GuildID);
            yield break;
        }
        _isCoroutineWorking = true;
        while (targetMinute > minuteCounter)
        {
            // A profile cleared during the wait, for example by leaving or being kicked, ends the
            // loop and releases the running flag.
            if (GuildProfile == null)
            {
                _isCoroutineWorking = false;
                StopCoroutine("GetGuildProfileCoroutine");
                yield break;
            }
            yield return new WaitForSeconds(60f);
            minuteCounter++;
        }
        
         // The flag is cleared before GetGuildProfile starts a new instance; otherwise that
         // instance would see it set and exit at once.
         _isCoroutineWorking = false;
        StopCoroutine("GetGuildProfileCoroutine");
        PhotonGameClient.OperationResponseReceived += GetGuildProfileForTheFirstTimeResponse;
        GetGuildProfile(GuildProfile.GuildID);
    }

    /// <summary>
    /// Handles one profile response and detaches itself first, so each subscription handles a
    /// single GetGuildProfile reply. On success the Data parameter is deserialized into a new
    /// profile, stored and reported. NoUserGuildInformation clears the profile without raising the
    /// event, and any other failure raises it with false.
    /// </summary>
    private void GetGuildProfileForTheFirstTimeResponse(OperationCode operationCode, OperationResponse operationResponse, bool isSuccess)
    {
        if (operationCode != OperationCode.GetGuildProfile) return;

        Debug.LogWarning("GetGuildProfileForTheFirstTimeResponse.cs : GetGuildProfileForTheFirstTimeResponse with error code : "
            + (ErrorCode)operationResponse.ReturnCode);

        PhotonGameClient.OperationResponseReceived -= GetGuildProfileForTheFirstTimeResponse;

        if (isSuccess)
        {
            byte[] data = (byte[])operationResponse.Parameters[(byte)ParameterCode.Data];
            ByteStream byteStream = new ByteStream(data, false);

            var guildProfile = new GuildProfile(byteStream);
            GuildProfile = guildProfile;
            FireGetUserGuildProfileCompleted(true, guildProfile);
        }
        else if (operationResponse.ReturnCode == (short)ErrorCode.NoUserGuildInformation)
        {
            GuildProfile = null;
        }
        else
        {
            FireGetUserGuildProfileCompleted(false, null);
        }

    }

    private void GetActivityFeedResponse(OperationCode operationCode, OperationResponse operationResponse, bool isSuccess)
    {
        if (operationCode != OperationCode.GetActivityFeed) return;


    }

    /// <summary>
    /// Like the handler above, but on success it also sets the user's rank from their own member
    /// entry and then starts a chain of dependent fetches. The user's entry must be in Members;
    /// Find returns null otherwise, and the chained access throws.
    /// </summary>
    private void GetGuildProfileResponse(OperationCode operationCode, OperationResponse operationResponse, bool isSuccess)
    {
        if (operationCode != OperationCode.GetGuildProfile) return;

        Debug.LogWarning("GuildController.cs : GetGuildProfileResponse with error code : "
            + (ErrorCode)operationResponse.ReturnCode);

        PhotonGameClient.OperationResponseReceived -= GetGuildProfileResponse;

        if (isSuccess)
        {
            byte[] data = (byte[])operationResponse.Parameters[(byte)ParameterCode.Data];
            ByteStream byteStream = new ByteStream(data, false);

            var guildProfile = new GuildProfile(byteStream);
            // The profile is stored before the rank lookup, which reads Members through the
            // GuildProfile getter.
            GuildProfile = guildProfile;
            CurrentUserGuildRank = GuildProfile.Members.Find(member => member.ProfileSummary.UserID == LT.UserData.UserId).ProfileSummary.GuildInfo.GuildRank;

            LT.GuildController.GetGuildGiftsList();
            LT.CommonUIController.GiftController.GetFacebookGifts();
            // The approval list is refilled from what the approval window extracts from the
            // freshly loaded profile.
            LT.GuildController.WaitingForApprovalListListWindow.UpdateWaitingUsersList(WaitingForApprovalListListWindow.FindAllRequestInvitationInGuildActivities());
            LT.CommonUIController.PlayerController.GetActivities();
            LT.CommonUIController.InboxController.GetMailBoxFromServer();
            LT.RankingController.GetTopPlayers();
            LT.StoreController.GetDataFromStore(true);

            FireGetUserGuildProfileCompleted(true, guildProfile);
        }
        else if (operationResponse.ReturnCode == (short)ErrorCode.NoUserGuildInformation)
        {
            GuildProfile = null;
        }
        else
        {
            FireGetUserGuildProfileCompleted(false, null);
        }

    }

    /// <summary>
    /// The null check lets the event be raised safely when nothing has subscribed.
    /// </summary>
    public void FireGetUserGuildProfileCompleted(bool isSuccessful, GuildProfile guildProfile)
    {
        if (GetUserGuildProfileCompleted != null)
        {
            GetUserGuildProfileCompleted(isSuccessful, guildProfile);
        }
    }

    /// <summary>
    /// Requests a page of guilds. The defaults are start 0 and size 20 with own-guild focus off.
    /// The name filter is added only for a non-empty search text, so an empty string sends no
    /// GuildName parameter at all.
    /// </summary>
    public void GetGuildLists(int start = 0, int size = 20, bool focusOwn = false, string searchText = "")
    {
        Dictionary<byte, object> operationData = new Dictionary<byte, object>
                                                     {
                                                         { (byte) ParameterCode.Start, start },
                                                         { (byte) ParameterCode.Size, size },
                                                         { (byte) ParameterCode.IsThisGuildFocus, focusOwn },
                                                     };

        if (!string.IsNullOrEmpty(searchText))
        {
            operationData.Add((byte) ParameterCode.GuildName, searchText);
        }

        PhotonGameClient.Instance.SendOperationRequest(OperationCode.GetGuildList,
                                                    operationData,
                                                 RequestTypes.Important);
    }


    /// <summary>
    /// Counts down GetGuildListCoroutineTime minutes in one-second steps, starting from the Second
    /// of the list's last update time. For example, Second 42 with the default 3 gives counter 42
    /// and target 222, so 180 waits. The guild list window's IsCoroutineWorking flag stops a second
    /// countdown while one runs.
    /// </summary>
    private IEnumerator GetGuildListCoroutine()
    {
        if (GuildListWindowController.GuildListWindow.IsCoroutineWorking) yield break;

        int minuteCounter = GuildListWindowController.GuildListWindow.LastGuildListUpdatedTime.Second;
        int targetMinute = GuildListWindowController.GuildListWindow.LastGuildListUpdatedTime.Second + GetGuildListCoroutineTime * 60;
        if (GuildListWindowController.GuildListWindow.LastGuildListUpdatedTime.Second >= targetMinute)
        {
            yield break;
        }

        GuildListWindowController.GuildListWindow.IsCoroutineWorking = true;
        while (targetMinute > minuteCounter)
        {
            yield return new WaitForSeconds(1f);
            minuteCounter++;
        }
        GuildListWindowController.GuildListWindow.IsCoroutineWorking = false;
        // Stops coroutines of this name that were started on the list window's own MonoBehaviour.
        GuildListWindowController.GuildListWindow.StopCoroutine("GetGuildListCoroutine");
    }

    /// <summary>
    /// Sends a join request for the given guild ID. The membership change arrives later as a
    /// PlayerJoinedGuild feed item.
    /// </summary>
    public void JoinGuild(string guildIDToJoin)
    {
        PhotonGameClient.Instance.SendOperationRequest(OperationCode.JoinGuild,

                                                 new Dictionary<byte, object>
                                                {
                                                { (byte) ParameterCode.GuildID, guildIDToJoin }
                                                },
                                                 RequestTypes.Important);

    }
    /// <summary>
    /// Sends a leave request for the given guild ID.
    /// </summary>
    public void LeaveGuild(string guildIDToLeave)
    {
        PhotonGameClient.Instance.SendOperationRequest(OperationCode.LeaveGuild,
                                                     new Dictionary<byte, object>
                                                         {
                                                             { (byte) ParameterCode.GuildID, guildIDToLeave },
                                                         },
                                                 RequestTypes.Important);
    }

    /// <summary>
    /// Approves a join request. The user goes in TargetUserID, whereas KickFromGuildGuild sends
    /// UserID.
    /// </summary>
    public void AllowPlayerToGuild(string userIDToAllow)
    {
        PhotonGameClient.Instance.SendOperationRequest(OperationCode.RespondGuildInvitationRequest,
                                                     new Dictionary<byte, object>
                                                         {
                                                            { (byte)ParameterCode.TargetUserID, userIDToAllow }
                                                         },
                                                 RequestTypes.Important);
    }


    /// <summary>
    /// Asks the server to remove a member. The local member list changes only when the Kicked feed
    /// item arrives.
    /// </summary>
    public void KickFromGuildGuild(string userID)
    {
        PhotonGameClient.Instance.SendOperationRequest(OperationCode.KickFromGuild,
                                                 new Dictionary<byte, object>
                                                {
                                                    {(byte) ParameterCode.UserID, userID}
                                                },
                                                 RequestTypes.Important);
    }

    /// <summary>
    /// Rejects a pending request identified by its activity ID, not by a user ID.
    /// </summary>
    public void DeclineRequest(string activityID)
    {
        PhotonGameClient.Instance.SendOperationRequest(OperationCode.RejectGuildInvitationRequest,
                                                     new Dictionary<byte, object>
                                                         {
                                                             { (byte) ParameterCode.ActivityID, activityID }
                                                         },
                                                 RequestTypes.Important);
    }
    /// <summary>
    /// Rejects an invitation the current user received, identified by the inviting guild's ID.
    /// </summary>
    public void DeclineGuildInvitation(string guildID)
    {
        PhotonGameClient.Instance.SendOperationRequest(OperationCode.RejectGuildInvitation,
                                                     new Dictionary<byte, object>
                                                         {
                                                             { (byte) ParameterCode.GuildID, guildID }
                                                         },
                                                 RequestTypes.Important);
    }

    /// <summary>
    /// Sends an invitation to the given user ID in TargetUserID.
    /// </summary>
    public void InviteGuild(string userIDToInvite)
    {
        PhotonGameClient.Instance.SendOperationRequest(OperationCode.InviteToGuild,
                                                     new Dictionary<byte, object>
                                                         {
                                                             { (byte) ParameterCode.TargetUserID, userIDToInvite }
                                                         },
                                                 RequestTypes.Important);
    }

    /// <summary>
    /// Sends a guild gift addressed by UserID. The gift-limit table is not updated here; callers
    /// use SaveLimitedUser for that.
    /// </summary>
    public void SendGuildGift(string userIDToSendGift)
    {
        PhotonGameClient.Instance.SendOperationRequest(OperationCode.SendGuildGift,
                                                     new Dictionary<byte, object>
                                                         {
                                                             { (byte) ParameterCode.UserID, userIDToSendGift }
                                                         },
                                                     RequestTypes.Important);
    }

    /// <summary>
    /// Claims a gift by its ID. The matching GuildGifts entry is not removed here.
    /// </summary>
    public void ClaimGuildGift(string guildGiftID)
    {
        PhotonGameClient.Instance.SendOperationRequest(OperationCode.ClaimGuildGift,
                                                     new Dictionary<byte, object>
                                                         {
                                                             { (byte) ParameterCode.GiftID, guildGiftID }
                                                         },
                                                     RequestTypes.Important);
    }

    /// <summary>
    /// Subscribes the response handler before sending, so the reply cannot arrive first. This fetch
    /// uses Normal priority, while the other requests in this class use Important.
    /// </summary>
    public void GetGuildGiftsList()
    {
        PhotonGameClient.OperationResponseReceived += GetGuildGiftsResponse;
        PhotonGameClient.Instance.SendOperationRequest(OperationCode.GetGuildGifts,
                                                     new Dictionary<byte, object>
                                                         {
                                                         },
                                                     RequestTypes.Normal);
    }

    /// <summary>
    /// Merges the server's gift list into GuildGifts. Null entries are skipped, each reward is
    /// tagged as a Guild gift, and gifts older than 24 hours are skipped; for example, one created
    /// 25 hours ago never enters the dictionary. Gifts already present or already claimed are not
    /// added. Existing entries are left as they are, and the gift controller is told to refresh
    /// only on success.
    /// </summary>
    private void GetGuildGiftsResponse(OperationCode operationCode, OperationResponse operationResponse,
                                    bool isSuccess)
    {
        if (operationCode != OperationCode.GetGuildGifts)
        {
            return;
        }

        _log.Warning("GetGuildGiftsResponse with error code : " + (ErrorCode)operationResponse.ReturnCode);

        PhotonGameClient.OperationResponseReceived -= GetGuildGiftsResponse;

        List<Reward> incomingGifts = new List<Reward>();

        if (isSuccess)
        {
            byte[] data = (byte[])operationResponse.Parameters[(byte)ParameterCode.Collection];
            ByteStream byteStream = new ByteStream(data, false);

            incomingGifts = Reward.DeserializeList(byteStream);
            foreach (var reward in incomingGifts)
            {
                if (reward == null)
                {
                    continue;
                }

                reward.Content.RewardType = GiftTypes.Guild;
                var giftWrapper = new UserRewardWrapper(reward);

                if ((LegendaryTeamUtils.LTDateTimeNow.Subtract(giftWrapper.CreatedTime).TotalHours > 24))
                {
                    continue;
                }

                if (!GuildGifts.ContainsKey(reward.RewardID) && !reward.IsClaimed)
                {
                    GuildGifts.Add(reward.RewardID, giftWrapper);
                }
            }

            LT.CommonUIController.GiftController.GetGuildGifts();
        }
    }

    #region Guild Limited Users
    /// <summary>
    /// Builds the per-user PlayerPrefs key and loads that user's table. For example, user "abc"
    /// reads "abc_guildGiftLimitedMembers.json".
    /// </summary>
    private void GuildController_UserDataReceived(bool isSuccessful, string userID)
    {
        if (!isSuccessful || string.IsNullOrEmpty(userID) || LT.UserData == null)
        {
            return;
        }

        _guildLimitedUsersSaveFileName = string.Format("{0}_guildGiftLimitedMembers.json", LT.UserData.UserId);
        LoadLimitedUsers();
    }

    /// <summary>
    /// Reads the whole stored object, or an empty one on first use, appends one entry and writes
    /// the object back. A user already listed gets a second entry; LoadLimitedUsers keeps the later
    /// expiry of the two. GuildGiftFriendsLimitedUsers is not updated here.
    /// </summary>
    public void SaveLimitedUser(string userID, DateTime dateTime)
    {
        var parsedString = JSONObject.Parse(PlayerPrefs.GetString(_guildLimitedUsersSaveFileName, LoadAndReturnDefaultLimitedUsers()));
        var jsonArray = parsedString.GetArray(GuildLimitedUsersArrayName);

        JSONObject jsonObject = new JSONObject();
        jsonObject.Add(GuildLimitedUsersUserIDIdentifier, userID);
        jsonObject.Add(GuildLimitedUsersExpiresAtIdentifier, dateTime.ToString());

        jsonArray.Add(jsonObject);

        PlayerPrefs.SetString(_guildLimitedUsersSaveFileName, parsedString.ToString());
    }

    /// <summary>
    /// Deletes every stored entry for the user. The walk runs from the end so that removing index i
    /// does not shift the entries still to be checked. The in-memory dictionary is left unchanged.
    /// </summary>
    public void RemoveLimitedUser(string userID)
    {
        var parsedString = JSONObject.Parse(PlayerPrefs.GetString(_guildLimitedUsersSaveFileName, LoadAndReturnDefaultLimitedUsers()));
        var jsonArray = parsedString.GetArray(GuildLimitedUsersArrayName);

        for (int i = jsonArray.Length - 1; i >= 0; i--)
        {
            if (jsonArray[i].Obj[GuildLimitedUsersUserIDIdentifier].Str != userID)
            {
                continue;
            }

            jsonArray.Remove(i);
        }

        PlayerPrefs.SetString(_guildLimitedUsersSaveFileName, parsedString.ToString());
    }

    /// <summary>
    /// Loads the stored table into the in-memory dictionary. Entries missing either key are
    /// ignored. An expiry already in the past, by any amount, deletes that user's stored entries;
    /// for example, 2 hours ago gives TotalDays of about -0.08. Otherwise the user is added, or
    /// their expiry is raised if this entry is later.
    /// </summary>
    private void LoadLimitedUsers()
    {
        var saveGameString = PlayerPrefs.GetString(_guildLimitedUsersSaveFileName, LoadAndReturnDefaultLimitedUsers());
        var parsedString = JSONObject.Parse(saveGameString);
        var jsonArray = parsedString.GetArray(GuildLimitedUsersArrayName);

        for (int i = jsonArray.Length - 1; i >= 0; i--)
        {
            JSONObject json = jsonArray[i].Obj;
            if (!json.ContainsKey(GuildLimitedUsersUserIDIdentifier) || !json.ContainsKey(GuildLimitedUsersExpiresAtIdentifier))
            {
                continue;
            }

            var remainingTime = DateTime.Parse(json[GuildLimitedUsersExpiresAtIdentifier].Str).Subtract(LegendaryTeamUtils.LTDateTimeNow);
            if (remainingTime.TotalDays < 0)
            {
                RemoveLimitedUser(json[GuildLimitedUsersUserIDIdentifier].Str);
            }
            else if (!GuildGiftFriendsLimitedUsers.ContainsKey(json[GuildLimitedUsersUserIDIdentifier].Str))
            {
                GuildGiftFriendsLimitedUsers.Add(json[GuildLimitedUsersUserIDIdentifier].Str, DateTime.Parse(json[GuildLimitedUsersExpiresAtIdentifier].Str));
            }
            else if (GuildGiftFriendsLimitedUsers[json[GuildLimitedUsersUserIDIdentifier].Str] < DateTime.Parse(json[GuildLimitedUsersExpiresAtIdentifier].Str))
            {
                GuildGiftFriendsLimitedUsers[json[GuildLimitedUsersUserIDIdentifier].Str] = DateTime.Parse(json[GuildLimitedUsersExpiresAtIdentifier].Str);
            }
        }
    }

    /// <summary>
    /// Returns the text of an object holding an empty array under the array key. It serves as the
    /// PlayerPrefs default, so GetArray finds an array on first use.
    /// </summary>
    private string LoadAndReturnDefaultLimitedUsers()
    {
        var p_jsonObject = new JSONObject();
        var p_jsonArray = new JSONArray();

        p_jsonObject.Add(GuildLimitedUsersArrayName, p_jsonArray);

        return p_jsonObject.ToString();
    }
    #endregion

    /// <summary>
    /// Sends the target user and the new rank. Local ranks change when the PlayerGuildRankChanged
    /// feed item arrives.
    /// </summary>
    public void ChangePlayerGuildRank(string userID, GuildRanks guildRank)
    {
        PhotonGameClient.Instance.SendOperationRequest(OperationCode.ChangePlayerGuildRank,
                                                     new Dictionary<byte, object>
             {
                 {(byte) ParameterCode.UserID, userID},
                 {(byte) ParameterCode.GuildRank, guildRank}
             },
                 RequestTypes.Important);
    }

    /// <summary>
    /// Sends serialized flag visuals. The profile's visuals are updated from the resulting
    /// GuildFeaturesChanged feed item.
    /// </summary>
    public void ChangeGuildFeatures(byte[] guildVisuals)
    {
        PhotonGameClient.Instance.SendOperationRequest(OperationCode.ChangeGuildFeatures,
                                                     new Dictionary<byte, object>
                                                         {
                                                             { (byte) ParameterCode.GuildVisual, guildVisuals }
                                                         },
                                                     RequestTypes.Important);
    }

    /// <summary>
    /// The profile is assigned first, so the rank setter then finds a profile and writes into
    /// GuildInfo. Passing null also resets the edit-flag visual and empties the approval and
    /// activity windows, and the rank defaults to Peon.
    /// </summary>
    public void SetUserDataAndGuildProfile(GuildProfile guildProfile, GuildRanks guildRank = GuildRanks.Peon)
    {
        GuildProfile = guildProfile;
        CurrentUserGuildRank = guildRank;

        if (guildProfile == null)
        {
            FlagCustomizationController.Window_EditFlag.GuildVisual = null;
            WaitingForApprovalListListWindow.ClearAllData();
            GuildActivitiesWindow.ClearAllData();
        }
    }

    public void ChangeTab(GuildTabObjects guildTabObject)
    {
        // The switch is deferred until after the next fixed update. The enum's integer value is
        // used as the index into TabObjects, so the enum order must match the tab order.
        LT.DoAfterFixedUpdate(() =>
        {
            GuildTabController.ChangeTabTo(GuildTabController.TabObjects[(int)guildTabObject]);
        });
    }

    /// <summary>
    /// With a guild, tabs 0 and 1 are shown, the bar goes back to the origin and the main tab is
    /// selected. Without one, those tabs are hidden, the bar moves up by _tabObjectChangeAmount and
    /// OtherGuildDetails is selected.
    /// </summary>
    public void ChangeTabObjectTransform(bool amIInGuild)
    {
        if (amIInGuild)
        {
            GuildTabController.TabObjects[0].gameObject.SetActive(true);
            GuildTabController.TabObjects[1].gameObject.SetActive(true);
            GuildTabController.transform.localPosition = Vector3.zero;
            ChangeTab(GuildTabObjects.MainWindow);
        }
        else
        {
            GuildTabController.TabObjects[0].gameObject.SetActive(false);
            GuildTabController.TabObjects[1].gameObject.SetActive(false);
            GuildTabController.transform.localPosition = Vector3.up * _tabObjectChangeAmount;
            ChangeTab(GuildTabObjects.OtherGuildDetails);
        }
    }

    /// <summary>
    /// Without a profile, tabs 2 to 5 are hidden here and tabs 0 and 1 by ChangeTabObjectTransform.
    /// With a profile, tabs 0, 2 and 5 are shown, and the rank decides tabs 3 and 4 and where tab 5
    /// sits. A rank other than the three handled leaves tabs 3 and 4 as they were.
    /// </summary>
    public void ArrangeTabButtonsForCurrentUser()
    {
        if (GuildProfile == null)
        {
            GuildTabController.TabObjects[2].gameObject.SetActive(false);
            GuildTabController.TabObjects[3].gameObject.SetActive(false);
            GuildTabController.TabObjects[4].gameObject.SetActive(false);
            GuildTabController.TabObjects[5].gameObject.SetActive(false);
            ChangeTabObjectTransform(false);
        }
        else
        {
            GuildTabController.TabObjects[5].gameObject.SetActive(true);
            GuildTabController.TabObjects[0].gameObject.SetActive(true);
            GuildTabController.TabObjects[2].gameObject.SetActive(true);
            switch (CurrentUserGuildRank)
            {
                case GuildRanks.Peon:
                    GuildTabController.TabObjects[3].gameObject.SetActive(false);
                    GuildTabController.TabObjects[4].gameObject.SetActive(false);
                    GuildTabController.TabObjects[5].transform.localPosition = _peonGuildActivitiesPosition;
                    break;
                case GuildRanks.Admin:
                case GuildRanks.Moderator:
                    GuildTabController.TabObjects[3].gameObject.SetActive(true);
                    GuildTabController.TabObjects[4].gameObject.SetActive(true);
                    GuildTabController.TabObjects[5].transform.localPosition = _adminModeratorGuildActivitiesPosition;
                    break;
            }

            ChangeTabObjectTransform(true);
        }
    }

    /// <summary>
    /// Null visuals leave every sprite unchanged. Flag and background share the sprite "flag"
    /// followed by the flag type's text; the flag takes its colour from ColorDict and the
    /// background takes FlagBackgroundColor. The icon sprite is the lowercased icon type name
    /// followed by "Icon". The visuals are also stored in the edit-flag window as a side effect.
    /// </summary>
    public void PlaceFlagVisual(GuildVisuals guildVisuals, ref UISprite flagUiSprite, ref UISprite iconUiSprite, ref UISprite backgroundSprite)
    {
        if (guildVisuals == null)
        {
            return;
        }

        flagUiSprite.spriteName = string.Format("flag{0}", guildVisuals.GuildFlagType);
        flagUiSprite.color = ColorDict[guildVisuals.GuildFlagColor];

        backgroundSprite.spriteName = string.Format("flag{0}", guildVisuals.GuildFlagType);
        backgroundSprite.color = FlagBackgroundColor;

        iconUiSprite.spriteName = string.Format("{0}Icon", guildVisuals.GuildFlagIconType.ToString().ToLower());
        iconUiSprite.color = ColorDict[guildVisuals.GuildFlagIconColor];

        FlagCustomizationController.Window_EditFlag.GuildVisual = guildVisuals;
    }

    /// <summary>
    /// Clears both profiles and both dictionaries, which also blanks GuildInfo's guild ID and name
    /// if user data remains. Each guild window then runs its own LogOut.
    /// </summary>
    public void LogOut()
    {
        GuildProfile = null;
        OtherGuildProfile = null;
        GuildGiftFriendsLimitedUsers.Clear();
        GuildGifts.Clear();

        WaitingForApprovalListListWindow.LogOut();
        GuildPlayerListWindow.LogOut();
        GuildActivitiesWindow.LogOut();
        StopCoroutine("GetGuildProfileEveryFifthMinute");
    }
    #endregion
}
