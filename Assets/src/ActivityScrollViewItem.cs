/*
 * Fills one list row from an ActivityFeedItem and sends taps on it to the activity tab controller.
 * PopulateItem is the entry point. It sets the labels, league sprite, avatar and button visibility
 * from the feed type and guild subtype, records which user a tap should open, and colours the row
 * by read state. A guild rank-change row for the current user needs that user's guild profile.
 * When the guild controller has none, the row listens for Photon operation responses, requests the
 * profile, and finishes the layout in ArrangeRankChangeItems when the reply arrives.
 * GameObjectClick later reads the ActivityFeedItem and _isClickable left by population.
 */
using System;
using UnityEngine;
using System.Linq;
using LegendaryLibrary.Photon.Operations;
using LegendaryLibrary;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Models.Documents.Guild;
using LegendaryLibrary.Models.General.Activity;

/// <summary>
/// PopulateItem overrides the base item's hook, so it can run again on the same instance with a
/// different item; the rank-change callback checks for that before writing to the row.
/// </summary>
public class ActivityScrollViewItem : Assets.Dranolio.PanScrollView.PanScrollViewItem<ActivityFeedItem>
{
    /// <summary>
    /// Holds the item passed to PopulateItem most recently. GameObjectClick switches on it, and the
    /// profile callback compares against it by reference.
    /// </summary>
    public ActivityFeedItem ActivityFeedItem;
    public UITexture FBUserPicture;
    public UISprite CharacterPicture;
    public UILabel UserNameLabel;
    public UILabel UserRankLabel;
    public UILabel ActivityLabel;
    public UILabel ActivityTimeLabel;
    public UILabel UserGuildLabel;
    public UISprite UserLeagueSprite;
    public UISprite BackgroundSprite;
    public Transform RemoveButton;
    public Transform FightButton;
    public Transform ProfileButton;
    public Transform AvatarContainer;
    public UISprite SpriteFlag;
    public UISprite SpriteFlagIcon;
    public UISprite SpriteFlagBackground;

    [HideInInspector]
    public string ActivityId;

    private LegendaryTeam _lt;
    /// <summary>
    /// Reads LegendaryTeam.Instance on first use and caches it; while Instance is still null, every
    /// access tries again.
    /// </summary>
    public LegendaryTeam LT
    {
        get { return _lt ?? (_lt = LegendaryTeam.Instance); }
    }

    /// <summary>
    /// These hold the rank-change activity waiting for a guild profile reply and the last profile
    /// received. A later rank-change row for the same guild then reuses that profile instead of
    /// sending another request.
    /// </summary>
    private GuildMemberActivity _currentRankChangeGuildMemberActivity;
    private GuildProfile _currentRankChangeGuildProfile;

    /// <summary>
    /// ActivityButtonClicked is handed this row, so these are the ids it has available for opening
    /// a profile; for a rank change they may point at the guild's admin rather than the activity's
    /// own player.
    /// </summary>
    public string UserIDToOpenProfile { get; set; }
    public string PlatformUserIDToOpenProfile { get; set; }

    private bool _isRead;
    private bool _isProfilePictureDownloaded = false;
    /// <summary>
    /// Gates GameObjectClick. PopulateItem resets it to true, and ArrangeVisualsVisibility then
    /// sets it from its first argument.
    /// </summary>
    private bool _isClickable;
    private string _uniqueId;

    private string _previousUrl;

    private void Awake()
    {
        // Each row registers itself with the tab controller once, when it is created, and listens
        // for clicks on its own root object.
        LT.ActivityTabController.RegisterTabItem(this);
        UIEventListener.Get(gameObject).onClick += GameObjectClick;
    }

    public override void PopulateItem(ActivityFeedItem activityFeedItem)
    {
        // Names the row after its one-based index padded to four digits, e.g. Index 0 gives "0001"
        // and Index 41 gives "0042".
        transform.name = (Index + 1).ToString("0000");
        // Reset first, so row types that never reach ArrangeVisualsVisibility stay clickable.
        _isClickable = true;
        ActivityFeedItem = activityFeedItem;

        ActivityId = ActivityFeedItem.ActivityID;
        // Only Duel and GuildMember items set the labels here. Any other feed type leaves the
        // texts and avatar from whatever this row showed before, and only the read colour below
        // changes.
        switch (ActivityFeedItem.ActivityFeedType)
        {
            case ActivityFeedTypes.Duel:
                var duelActivity = (DuelActivity)ActivityFeedItem;
                UserNameLabel.text = duelActivity.UserName;
                ActivityTimeLabel.text = LegendaryTeamUtils.GetTime(duelActivity.ActivityDate, LegendaryTeamUtils.LTDateTimeNow);
                UserRankLabel.text = duelActivity.Rank.ToString();
                // The league number picks the sprite by name, e.g. League 3 gives "crystal3".
                UserLeagueSprite.spriteName = string.Format("crystal{0}", duelActivity.League);
                // Only a Lose result gets the defeat text, which takes a line break as its format
                // argument; every other result shows the win text.
                ActivityLabel.text = duelActivity.DuelActivityResultType == DuelActivityResultTypes.Lose
                    ? string.Format(Loc.ActivityTab_Defeated, Environment.NewLine)
                    : Loc.ActivityTab_Won;

                UserIDToOpenProfile = duelActivity.UserID;
                PlatformUserIDToOpenProfile = duelActivity.PlatformUserID;
                UserGuildLabel.text = string.Empty;

                LT.CommonUIController.AvatarController.PlaceAvatar(duelActivity.PlatformUserID, FBUserPicture, duelActivity.HighestLevelHero, CharacterPicture, false);
                // Duel rows are the only rows here that show the fight button.
                ArrangeVisualsVisibility(true, true);
                break;

            case ActivityFeedTypes.GuildMember:
                var guildMemberActivity = (GuildMemberActivity)activityFeedItem;

                UserNameLabel.text = guildMemberActivity.ProfileSummary.UserName;
                ActivityTimeLabel.text = LegendaryTeamUtils.GetTime(guildMemberActivity.ActivityDate, LegendaryTeamUtils.LTDateTimeNow);
                UserRankLabel.text = guildMemberActivity.ProfileSummary.Rank.ToString();
                UserLeagueSprite.spriteName = string.Format("crystal{0}", guildMemberActivity.ProfileSummary.League);
                UserGuildLabel.text = string.Format(Loc.Guild_GuildName, guildMemberActivity.ProfileSummary.GuildInfo.GuildName);

                LT.CommonUIController.AvatarController.PlaceAvatar(guildMemberActivity.ProfileSummary.PlatformUserID, FBUserPicture, guildMemberActivity.ProfileSummary.HighestLevelHero, CharacterPicture, false);

                // Subtypes not listed here, such as Banned or Leave, keep the name, rank, guild
                // and avatar set above. ActivityLabel and the profile ids stay as they were from
                // the previous item.
                switch (guildMemberActivity.GuildMemberActivityType)
                {
                    case GuildMemberActivityTypes.InvitationAccept:
                        ArrangeVisualsVisibility(true, false);
                        ActivityLabel.text = string.Format(Loc.Guild_Activity_AllowedIn, guildMemberActivity.ProfileSummary.GuildInfo.GuildName);

                        UserIDToOpenProfile = guildMemberActivity.ProfileSummary.UserID;
                        PlatformUserIDToOpenProfile = guildMemberActivity.ProfileSummary.PlatformUserID;
                        break;
                    case GuildMemberActivityTypes.Kicked:
                        ArrangeVisualsVisibility(true, false);
                        ActivityLabel.text = string.Format(Loc.Guild_Activity_KickedOut, guildMemberActivity.ProfileSummary.GuildInfo.GuildName);

                        UserIDToOpenProfile = guildMemberActivity.ProfileSummary.UserID;
                        PlatformUserIDToOpenProfile = guildMemberActivity.ProfileSummary.PlatformUserID;
                        break;
                    case GuildMemberActivityTypes.Invite:
                        ArrangeVisualsVisibility(true, false);
                        ActivityLabel.text = string.Format(Loc.Guild_Activity_Invite, guildMemberActivity.ProfileSummary.UserName, guildMemberActivity.ProfileSummary.GuildInfo.GuildName);

                        UserIDToOpenProfile = guildMemberActivity.ProfileSummary.UserID;
                        PlatformUserIDToOpenProfile = guildMemberActivity.ProfileSummary.PlatformUserID;
                        break;
                    case GuildMemberActivityTypes.RequestInvitation:
                        ArrangeVisualsVisibility(true, false);
                        ActivityLabel.text = string.Format(Loc.Guild_Activity_RequestInvitation, guildMemberActivity.ProfileSummary.UserName);

                        UserIDToOpenProfile = guildMemberActivity.ProfileSummary.UserID;
                        PlatformUserIDToOpenProfile = guildMemberActivity.ProfileSummary.PlatformUserID;
                        break;
                    // A tap opens the profile of the player who declined.
                    case GuildMemberActivityTypes.InvitationDeclineByPlayer:
                        ArrangeVisualsVisibility(true, false);
                        ActivityLabel.text = string.Format(Loc.Guild_Activity_InvitationDeclinedByPlayer, guildMemberActivity.ProfileSummary.UserName);
                        UserIDToOpenProfile = guildMemberActivity.ProfileSummary.UserID;
                        PlatformUserIDToOpenProfile = guildMemberActivity.ProfileSummary.PlatformUserID;
                        break;
                    case GuildMemberActivityTypes.RequestInviteDeclinedByGuild:
                        // Picks the wording by whether the declined request was the current user's
                        // own: that text names just the guild, while the other text also names the
                        // requesting player.
                        if (guildMemberActivity.ProfileSummary.UserID == LT.UserData.UserId)
                        {
                            ArrangeVisualsVisibility(true, false);
                            ActivityLabel.text = string.Format(Loc.Guild_Activity_RequestInviteDeclinedByGuildForMe, guildMemberActivity.ProfileSummary.GuildInfo.GuildName);
                        }
                        else
                        {
                            ArrangeVisualsVisibility(true, false);
                            ActivityLabel.text = string.Format(Loc.Guild_Activity_RequestInviteDeclinedByGuild, guildMemberActivity.ProfileSummary.UserName, guildMemberActivity.ProfileSummary.GuildInfo.GuildName);
                        }
                        UserIDToOpenProfile = guildMemberActivity.ProfileSummary.UserID;
                        PlatformUserIDToOpenProfile = guildMemberActivity.ProfileSummary.PlatformUserID;
                        break;
                    case GuildMemberActivityTypes.InvitationAcceptByPlayer:
                        ArrangeVisualsVisibility(true, false);
                        ActivityLabel.text = string.Format(Loc.Guild_PlayerAcceptedInvitation, guildMemberActivity.ProfileSummary.UserName);
                        UserIDToOpenProfile = guildMemberActivity.ProfileSummary.UserID;
                        PlatformUserIDToOpenProfile = guildMemberActivity.ProfileSummary.PlatformUserID;
                        break;
                    case GuildMemberActivityTypes.RankChange:
                        ArrangeVisualsVisibility(true, false);

                        // Rank changes are rendered only for the current user's own entries; for
                        // other players the row keeps the name, rank and avatar set above and
                        // ActivityLabel is cleared.
                        ActivityLabel.text = string.Empty;
                        if (guildMemberActivity.ProfileSummary.UserID == LT.UserData.UserId)
                        {
                            // if current user's guild profile is not available, then need to request
                            if (LT.GuildController.GuildProfile == null)
                            {
                                _currentRankChangeGuildMemberActivity = guildMemberActivity;

                                // Reuses the profile from an earlier reply when it belongs to the
                                // same guild; otherwise it asks the server.
                                if (_currentRankChangeGuildProfile != null && _currentRankChangeGuildProfile.GuildID == guildMemberActivity.GuildID)
                                {
                                    ArrangeRankChangeItems(_currentRankChangeGuildProfile, guildMemberActivity);
                                }
                                else
                                {
                                    // Subscribes before sending the request so the reply cannot
                                    // arrive unheard; the handler removes itself on the first
                                    // GetGuildProfile response.
                                    PhotonGameClient.OperationResponseReceived += RankChangeActivity_GetGuildProfile;
                                    LT.GuildController.GetGuildProfile(guildMemberActivity.GuildID);
                                }
                            }
                            else
                            {
                                // The guild controller already holds a profile, so the layout
                                // completes immediately without a request.
                                ArrangeRankChangeItems(LT.GuildController.GuildProfile, guildMemberActivity);
                            }
                        }
                        break;
                }

                break;
        }

        // An unread item is painted with the unread colour and its ID is queued in the tab
        // controller's read set. Only the local _isRead changes; the item's own IsRead flag is
        // left alone.
        _isRead = ActivityFeedItem.IsRead;
        _uniqueId = ActivityFeedItem.ActivityID;

        if (!_isRead)
        {
            BackgroundSprite.color = LT.CommonUIController.PlayerController.ActivityTabController.UnReadColor;

            // The Contains check keeps one entry per activity even when the same item is populated
            // again.
            if (!LT.ActivityTabController.ReadItemsUniqueIds.Contains(_uniqueId))
            {
                LT.ActivityTabController.ReadItemsUniqueIds.Add(_uniqueId);
            }

            _isRead = true;
        }
        else
        {
            BackgroundSprite.color = LT.CommonUIController.PlayerController.ActivityTabController.ReadColor;
        }
    }

    private void RankChangeActivity_GetGuildProfile(OperationCode operationCode, ExitGames.Client.Photon.OperationResponse operationResponse, bool isSuccess)
    {
        // The event carries every Photon operation response, so anything other than
        // GetGuildProfile is ignored and the subscription stays in place.
        if (operationCode != OperationCode.GetGuildProfile)
            return;

        // Logs the return code for every GetGuildProfile response, successful or not.
        Debug.LogWarning("RankChangeActivity_GetGuildProfile.cs : RankChangeActivity_GetGuildProfile with error code : " + (ErrorCode)operationResponse.ReturnCode);
        // Unsubscribes whether or not the call succeeded; after a failure the row keeps its
        // cleared label until it is populated again.
        PhotonGameClient.OperationResponseReceived -= RankChangeActivity_GetGuildProfile;
        if (isSuccess)
        {
            // The profile arrives as a byte array under the EventData parameter and is
            // deserialised through a ByteStream.
            var data = (byte[])operationResponse.Parameters[(byte)ParameterCode.EventData];
            var stream = new ByteStream(data);
            var profile = new GuildProfile(stream);

            // The profile is cached even if the row has moved on, so a later rank-change row for
            // this guild can use it directly.
            _currentRankChangeGuildProfile = profile;
            // If the row was repopulated with another item while the request was out,
            // ActivityFeedItem no longer matches and the stale reply is not drawn. The GuildID
            // check also drops a reply for a different guild.
            if (ReferenceEquals(ActivityFeedItem, _currentRankChangeGuildMemberActivity) && profile.GuildID == _currentRankChangeGuildMemberActivity.GuildID)
                ArrangeRankChangeItems(profile, _currentRankChangeGuildMemberActivity);
        }
    }

    /// <summary>
    /// Redraws a rank-change row around a representative of the guild and words the label from the
    /// changed player's current rank. Example: with members Member A, Admin B and Recruit C,
    /// summaryToUse ends as B, so the row shows B's name, rank, league and avatar, and a tap opens
    /// B's profile.
    /// </summary>
    private void ArrangeRankChangeItems(GuildProfile guildProfile, GuildMemberActivity guildMemberActivity)
    {
        // iterate guildProfile to find guild admin
        string guildAdminName = string.Empty;
        string guildMemberName = string.Empty;
        GuildMemberSummary summaryToUse = null;
        // The loop keeps the last Admin found, else the first Member; Recruits and other ranks
        // are skipped, so a guild holding only those leaves summaryToUse null.
        foreach (var member in guildProfile.Members)
        {
            if (member.ProfileSummary.GuildInfo.GuildRank == GuildRanks.Admin)
            {
                guildAdminName = member.ProfileSummary.UserName;
                summaryToUse = member;
            }
            else if (member.ProfileSummary.GuildInfo.GuildRank == GuildRanks.Member && summaryToUse == null)
            {
                guildMemberName = member.ProfileSummary.UserName;
                summaryToUse = member;
            }
        }

        // summaryToUse is the Admin when one exists, else a Member, and is null only when neither
        // exists.
        if (guildAdminName == string.Empty && summaryToUse != null)
        {
            UserNameLabel.text = guildMemberName;
            UserRankLabel.text = summaryToUse.ProfileSummary.Rank.ToString();
            UserLeagueSprite.spriteName = string.Format("crystal{0}", summaryToUse.ProfileSummary.League);
            UserGuildLabel.text = string.Format(Loc.Guild_GuildName, summaryToUse.ProfileSummary.GuildInfo.GuildName);

            LT.CommonUIController.AvatarController.PlaceAvatar(summaryToUse.ProfileSummary.PlatformUserID, FBUserPicture, summaryToUse.ProfileSummary.HighestLevelHero, CharacterPicture, false);
        }
        else if (guildAdminName != string.Empty)
        {
            UserNameLabel.text = guildAdminName;
            UserRankLabel.text = summaryToUse.ProfileSummary.Rank.ToString();
            UserLeagueSprite.spriteName = string.Format("crystal{0}", summaryToUse.ProfileSummary.League);
            UserGuildLabel.text = string.Format(Loc.Guild_GuildName, summaryToUse.ProfileSummary.GuildInfo.GuildName);

            LT.CommonUIController.AvatarController.PlaceAvatar(summaryToUse.ProfileSummary.PlatformUserID, FBUserPicture, summaryToUse.ProfileSummary.HighestLevelHero, CharacterPicture, false);
        }

        // Falls back to the activity's own player when the guild has no Admin or
        // Member.
        UserIDToOpenProfile = summaryToUse != null ? summaryToUse.ProfileSummary.UserID : guildMemberActivity.ProfileSummary.UserID;
        PlatformUserIDToOpenProfile = summaryToUse != null ? summaryToUse.ProfileSummary.PlatformUserID : guildMemberActivity.ProfileSummary.PlatformUserID;

        // The rank stored on the activity decides the text: Admin means promoted to admin, Member
        // means promoted, Recruit means demoted. Any other rank keeps the empty label set in
        // PopulateItem.
        if (guildMemberActivity.ProfileSummary.GuildInfo.GuildRank == GuildRanks.Admin)
        {
            ActivityLabel.text = string.Format(Loc.Guild_GuildPlayerPromotedToAdmin, guildMemberActivity.ProfileSummary.GuildInfo.GuildName);
        }
        else if (guildMemberActivity.ProfileSummary.GuildInfo.GuildRank == GuildRanks.Member)
        {
            ActivityLabel.text = string.Format(Loc.Guild_GuildPlayerPromoted, guildMemberActivity.ProfileSummary.GuildInfo.GuildName);
        }
        else if (guildMemberActivity.ProfileSummary.GuildInfo.GuildRank == GuildRanks.Recruit)
        {
            ActivityLabel.text = string.Format(Loc.Guild_GuildPlayerDemoted, guildMemberActivity.ProfileSummary.GuildInfo.GuildName);
        }
    }

    /// <summary>
    /// The first flag controls the tap gate, the button-scale effect, the avatar and the guild
    /// label together. The second flag only shows or hides the fight button.
    /// </summary>
    private void ArrangeVisualsVisibility(bool isProfileClickable, bool isFightButtonClickable)
    {
        if (isProfileClickable)
        {
            _isClickable = true;
            // Turning UIButtonScale off along with _isClickable stops a row that ignores taps from
            // still reacting visually to a press.
            GetComponent<UIButtonScale>().enabled = true;
            AvatarContainer.gameObject.SetActive(true);
            UserGuildLabel.gameObject.SetActive(true);
        }
        else
        {
            _isClickable = false;
            GetComponent<UIButtonScale>().enabled = false;
            AvatarContainer.gameObject.SetActive(false);
            UserGuildLabel.gameObject.SetActive(false);
        }

        if (isFightButtonClickable)
        {
            FightButton.gameObject.SetActive(true);
            // Before the SecondSkillProgression tutorial step the button stays visible but dimmed
            // to 0.6 alpha, with its collider off so it cannot be tapped.
            if (LT.CurrentTutorialStep >= TutorialSteps.SecondSkillProgression)
            {
                FightButton.GetComponent<Collider>().enabled = true;
                FightButton.GetComponent<UISprite>().alpha = 1f;
            }
            else
            {
                FightButton.GetComponent<Collider>().enabled = false;
                FightButton.GetComponent<UISprite>().alpha = 0.6f;
            }
        }
        else
        {
            FightButton.gameObject.SetActive(false);
        }
    }

    private void GameObjectClick(GameObject go)
    {
        // Taps are ignored when ArrangeVisualsVisibility marked the row as not clickable.
        if (!_isClickable)
        {
            return;
        }

        switch (ActivityFeedItem.ActivityFeedType)
        {
            // Forward and LevelVictory are routed here even though PopulateItem does not draw
            // them; all three open the stored profile ids.
            case ActivityFeedTypes.Forward:
            case ActivityFeedTypes.Duel:
            case ActivityFeedTypes.LevelVictory:
                LT.CommonUIController.PlayerController.ActivityTabController.ActivityButtonClicked(this, ActivityTabButtonTypes.Profile);
                break;
            case ActivityFeedTypes.GuildMember:
                switch (((GuildMemberActivity)ActivityFeedItem).GuildMemberActivityType)
                {
                    // Only a guild Invite row opens the invitation-accept flow. Every other listed
                    // subtype opens a profile, and unlisted ones such as InvitationAcceptByPlayer
                    // do nothing.
                    case GuildMemberActivityTypes.Invite:
                        LT.CommonUIController.PlayerController.ActivityTabController.ActivityButtonClicked(this, ActivityTabButtonTypes.GuildInvitationAccept);
                        break;
                    case GuildMemberActivityTypes.RequestInvitation:
                    case GuildMemberActivityTypes.InvitationDeclineByPlayer:
                    case GuildMemberActivityTypes.RequestInviteDeclinedByGuild:
                    case GuildMemberActivityTypes.InvitationAccept:
                    case GuildMemberActivityTypes.Banned:
                    case GuildMemberActivityTypes.Leave:
                    case GuildMemberActivityTypes.Kicked:
                    case GuildMemberActivityTypes.RankChange:
                        LT.CommonUIController.PlayerController.ActivityTabController.ActivityButtonClicked(this, ActivityTabButtonTypes.Profile);
                        break;
                }
                break;
            // NewFeature and Announce rows react to no tap.
            case ActivityFeedTypes.NewFeature:
                break;
            case ActivityFeedTypes.Announce:
                break;
        }
    }
}
