/*
 * One row of the pending-request list, showing a player's name, league sprite, rank, team score
 * and avatar. A click opens a confirmation screen and subscribes two handlers. The answer handler
 * records OK or Cancel, and the window-closed handler waits for the information screen to close.
 * If the recorded answer was OK, it then asks the approval list window to approve this row. Each
 * handler removes itself once it has acted.
 */
using System;
using Assets.Dranolio.PanScrollView;
using LegendaryLibrary.Models.General.Activity;
using UnityEngine;
using ExitGames.Client.Photon;
using LegendaryLibrary.Photon.Operations;
using Assets.Scripts.GUI.Window;

public class GuildWaitingForApprovalListScrollViewItem : PanScrollViewItem<GuildMemberActivity>
{

    #region UIElements
    public UITexture FBUserPicture;
    public UISprite CharacterPicture;
    public UILabel UserNameLabel;
    public UILabel UserRankLabel;
    public UILabel ScoreLabel;
    public UISprite UserLeagueSprite;
    #endregion

    private ActivityFeedItem _activityFeedItem;
    public GuildMemberActivity GuildMemberActivity { get; set; }

    private GuildController _guildController;
    private bool _isApproveToGuild;

    #region User Inputs
    private void OnClick()
    {
        WindowController.WindowClosed += ApprovePlayer_WindowClosed;
        LegendaryTeam.Instance.InformationScreenController.ConfirmationAnswerSelected += WaitingForApproval_ConfirmationAnswerSelected;
        // The question text has the player's user name formatted into it.
        LegendaryTeam.Instance.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Confirmation, string.Format(Loc.Guild_ApprovePlayer_Question, GuildMemberActivity.ProfileSummary.UserName), 0, 0, string.Empty, false, Loc.InformationScreen_OK, Loc.InformationScreen_CANCEL, InformationScreenButtons.None);
    }

    private void WaitingForApproval_ConfirmationAnswerSelected(bool isOK)
    {
        LegendaryTeam.Instance.InformationScreenController.ConfirmationAnswerSelected -= WaitingForApproval_ConfirmationAnswerSelected;
        _isApproveToGuild = isOK;
    }

    private void ApprovePlayer_WindowClosed(WindowData windowData)
    {
        // Closures of other windows are ignored and leave this handler subscribed.
        if (windowData.WindowIdentifier != WindowIdentifiers.InformationScreenCommon) return;

        WindowController.WindowClosed -= ApprovePlayer_WindowClosed;
        // The answer recorded by the confirmation handler decides whether approval is sent.
        if (_isApproveToGuild) LegendaryTeam.Instance.GuildController.WaitingForApprovalListListWindow.ApproveUserToGuild(this);

    }

    #endregion

    public override void PopulateItem(GuildMemberActivity guildMemberActivity)
    {
        // The object name is the 1-based index padded to four digits, e.g. Index 6 gives "0007".
        name = (Index + 1).ToString("0000");
        GuildMemberActivity = guildMemberActivity;
        UserNameLabel.text = guildMemberActivity.ProfileSummary.UserName;
        // The sprite name is "crystal" followed by the league value.
        UserLeagueSprite.spriteName = "crystal" + guildMemberActivity.ProfileSummary.League;
        UserRankLabel.text = guildMemberActivity.ProfileSummary.Rank.ToString();
        // "N0" formats with group separators and no decimals, e.g. 1234567 becomes "1,234,567" in
        // an English culture.
        ScoreLabel.text = guildMemberActivity.ProfileSummary.TeamScore.ToString("N0");
        LegendaryTeam.Instance.CommonUIController.AvatarController.PlaceAvatar(guildMemberActivity.ProfileSummary.PlatformUserID, FBUserPicture, guildMemberActivity.ProfileSummary.HighestLevelHero, CharacterPicture);
    }
}
