/*
 * One guild member row: rank position, score, name, league and role icons, avatar, a support
 * progress bar and context buttons. PopulateItem fills the labels, then
 * ArrangeButtonsAsACurrentUserRole picks which controls show. That choice depends on whether the
 * row is the viewer's own, whether it is in the viewer's guild, which tab is open and the viewer's
 * guild rank. Gift state lives in GuildController.GuildGiftFriendsLimitedUsers, a map from user ID
 * to a time. ArrangeGiftStatus and the GiftCountDown coroutine read that map and remove the entry
 * when the time runs out. SendGiftToUser subscribes to the Photon response event and refreshes the
 * gift state when the gift response arrives.
 */
using System.Collections;
using LegendaryLibrary.Models.Documents.Guild;
using UnityEngine;
using ExitGames.Client.Photon;
using LegendaryLibrary.Photon.Operations;
using Assets.Dranolio.PanScrollView;

using Assets.Scripts.GUI.Window;

public class GuildProfilePlayerScrollViewItem : PanScrollViewItem<GuildMemberSummary>
{
    public GuildMemberSummary GuildMemberSummary;

    public UITexture FBUserPicture;
    public UISprite CharacterPicture;
    public UISprite UserLeagueSprite;
    public UISprite UserRoleSprite;
    public UISprite ChangePlayerUserRankModeratorIcon;
    public UISprite ChangePlayerUserRankPeonIcon;
    public UILabel LabelRank;
    public UILabel LabelScore;
    public UILabel LabelUserName;
    public UILabel LabelUserRank;
    public UILabel LabelSupportTimer;
    public UIProgressBar MemberValueProgressBar;
    public Transform KickButtonTransform;
    public Transform SupportTransform;
    public Transform SupportButtonTransform;
    public Transform MemberValueTransform;
    public Transform ChangePlayerGuildRankButtonTransform;
    bool _isTimerCoroutineWorking = false;

    /// <summary>
    /// The viewer's own row opens the local profile window; any other row opens that member's
    /// profile by user and platform ID.
    /// </summary>
    void OnClick()
    {
        if (GuildMemberSummary.ProfileSummary.UserID == LegendaryTeam.Instance.UserData.UserId)
        {
            WindowController.Instance.OpenChildWindow(WindowIdentifiers.Profile, false, true, VisibleResourceBars.Current, null);
        }
        else
        {
            LegendaryTeam.Instance.CommonUIController.PlayerController.OthersProfileButtonClicked(GuildMemberSummary.ProfileSummary.UserID, GuildMemberSummary.ProfileSummary.PlatformUserID);
        }
    }

    public override void PopulateItem(GuildMemberSummary guildMemberSummary)
    {
        // The object name is the zero-padded 1-based position, for example Index 4 gives "0005".
        name = (Index + 1).ToString("0000");
        GuildMemberSummary = guildMemberSummary;

        LabelRank.text = (Index + 1).ToString();
        LabelScore.text = guildMemberSummary.ProfileSummary.TeamScore.ToString("N0");
        LabelUserName.text = guildMemberSummary.ProfileSummary.UserName;
        LabelUserRank.text = guildMemberSummary.ProfileSummary.Rank.ToString();
        UserLeagueSprite.spriteName = "crystal" + guildMemberSummary.ProfileSummary.League;

        if (LegendaryTeam.Instance.GuildController.GuildProfile != null)
        {
            // Support is measured against half the guild's member count and clamped to 0–100%. For
            // example, 20 members give a denominator of 10, so 3 supports make 30%.
            int supportPercentage = Mathf.RoundToInt(Mathf.Clamp((GuildMemberSummary.SupportInLastTimespan * 1f) / (LegendaryTeam.Instance.GuildController.GuildProfile.MemberCount / 2f), 0f, 1f) * 100);

            // Rounds up to quarter steps: 30% gives ceil(1.2) = 2, so the bar shows 0.5. Anything
            // above 0 shows at least 0.25, and exactly 0 shows empty.
            MemberValueProgressBar.value = Mathf.Ceil(supportPercentage / 25f) / 4f;
        }

        if (guildMemberSummary.ProfileSummary.GuildInfo.GuildRank == GuildRanks.GuildAdmin)
        {
            UserRoleSprite.gameObject.SetActive(true);
            UserRoleSprite.spriteName = "guildAdmin";
        }
        else if (guildMemberSummary.ProfileSummary.GuildInfo.GuildRank == GuildRanks.GuildModerator)
        {
            UserRoleSprite.gameObject.SetActive(true);
            UserRoleSprite.spriteName = "guildModerator";
        }
        else
        {
            UserRoleSprite.gameObject.SetActive(false);
        }
        // Buttons are arranged before the rank icons and the own-row overrides below, so those
        // later lines win.
        ArrangeButtonsAsACurrentUserRole();

        // Peon rows get the moderator icon and moderator rows get the peon icon; admin rows get
        // neither.
        ChangePlayerUserRankModeratorIcon.gameObject.SetActive(guildMemberSummary.ProfileSummary.GuildInfo.GuildRank == GuildRanks.GuildPeon);
        ChangePlayerUserRankPeonIcon.gameObject.SetActive(guildMemberSummary.ProfileSummary.GuildInfo.GuildRank == GuildRanks.GuildModerator);

        // The viewer's own row hides the management and support controls but re-shows the member
        // value, which ArrangeButtonsAsACurrentUserRole hid.
        if (guildMemberSummary.ProfileSummary.UserID == LegendaryTeam.Instance.UserData.UserId)
        {
            KickButtonTransform.gameObject.SetActive(false);
            ChangePlayerGuildRankButtonTransform.gameObject.SetActive(false);
            SupportTransform.gameObject.SetActive(false);
            MemberValueTransform.gameObject.SetActive(true);
        }

        if (guildMemberSummary.ProfileSummary.UserID == LegendaryTeam.Instance.UserData.UserId)
        {
            // The viewer's own avatar uses the locally found highest-level hero, not the hero
            // stored in the summary.
            LegendaryTeam.Instance.CommonUIController.AvatarController.PlaceAvatar(guildMemberSummary.ProfileSummary.PlatformUserID, FBUserPicture, LegendaryTeam.Instance.CommonUIController.PlayerController.FindHighestLeveledHero(true), CharacterPicture, false);
        }
        else
        {
            LegendaryTeam.Instance.CommonUIController.AvatarController.PlaceAvatar(guildMemberSummary.ProfileSummary.PlatformUserID, FBUserPicture, guildMemberSummary.ProfileSummary.HighestLevelHero, CharacterPicture, false);
        }
    }

    public void ChangePlayerGuildRank(GuildProfilePlayerScrollViewItem guildProfilePlayerScrollViewItem, GuildRanks guildRank)
    {
        LegendaryTeam.Instance.GuildController.GuildPlayerListWindow.ChangePlayerGuildRank(guildProfilePlayerScrollViewItem, guildRank);
    }

    public void SendGiftToUser()
    {
        // Subscribes before sending so the response handler is already attached when the reply
        // arrives.
        PhotonGameClient.OperationResponseReceived += SendGiftToGuildMemberResponse;
        LegendaryTeam.Instance.GuildController.GuildMainWindowController.GuildProfileWindow.SendGiftToUser(GuildMemberSummary);
    }

    void SendGiftToGuildMemberResponse(OperationCode operationCode, OperationResponse operationResponse, bool isSuccess)
    {
        // Responses for other operations are ignored, and the handler stays subscribed until the
        // gift response comes.
        if (operationCode != OperationCode.SendGiftToGuildMember) return;

        PhotonGameClient.OperationResponseReceived -= SendGiftToGuildMemberResponse;
        // Unsubscribes, then defers the refresh through DoAfterFixedUpdate rather than running it
        // inside the response callback.
        LegendaryTeam.Instance.DoAfterFixedUpdate(ArrangeGiftStatus);
    }

    void ArrangeButtonsAsACurrentUserRole()
    {
        // Controls only apply to another member of the guild loaded in GuildController; own rows,
        // a missing guild profile or another guild fall to the final branch.
        if (GuildMemberSummary.ProfileSummary.UserID != LegendaryTeam.Instance.UserData.UserId && LegendaryTeam.Instance.GuildController.GuildProfile != null &&
            LegendaryTeam.Instance.GuildController.GuildProfile.GuildID == GuildMemberSummary.ProfileSummary.GuildInfo.GuildID)
        {
            // The player list tab shows management buttons; any other tab shows support controls
            // instead.
            if (LegendaryTeam.Instance.GuildController.CurrentWindow == GuildTabObjects.GuildPlayerList)
            {
                if (GuildMemberSummary.ProfileSummary.GuildInfo.GuildRank != GuildRanks.GuildAdmin)
                {
                    KickButtonTransform.gameObject.SetActive(false);
                    ChangePlayerGuildRankButtonTransform.gameObject.SetActive(false);
                    // Admins may kick and change the rank of any non-admin. Moderators may only
                    // kick members who are neither admin nor moderator.
                    if (LegendaryTeam.Instance.GuildController.CurrentUserGuildRank == GuildRanks.GuildAdmin)
                    {
                        KickButtonTransform.gameObject.SetActive(true);
                        ChangePlayerGuildRankButtonTransform.gameObject.SetActive(true);
                    }
                    else if (LegendaryTeam.Instance.GuildController.CurrentUserGuildRank == GuildRanks.GuildModerator && GuildMemberSummary.ProfileSummary.GuildInfo.GuildRank != GuildRanks.GuildModerator)
                    {
                        KickButtonTransform.gameObject.SetActive(true);
                    }
                }
                else
                {
                    KickButtonTransform.gameObject.SetActive(false);
                    ChangePlayerGuildRankButtonTransform.gameObject.SetActive(false);
                }

                SupportTransform.gameObject.SetActive(false);
                MemberValueTransform.gameObject.SetActive(false);
                LabelSupportTimer.gameObject.SetActive(false);
            }
            else
            {
                ChangePlayerGuildRankButtonTransform.gameObject.SetActive(false);
                KickButtonTransform.gameObject.SetActive(false);
                SupportTransform.gameObject.SetActive(true);
                MemberValueTransform.gameObject.SetActive(true);
                // Decides between the support button and the countdown for this member.
                ArrangeGiftStatus();
            }
        }
        else
        {
            // Hides every action control. SupportTransform itself is not toggled here, only its
            // button.
            KickButtonTransform.gameObject.SetActive(false);
            SupportButtonTransform.gameObject.SetActive(false);
            ChangePlayerGuildRankButtonTransform.gameObject.SetActive(false);
            LabelSupportTimer.gameObject.SetActive(false);
            MemberValueTransform.gameObject.SetActive(false);
        }
    }

    public void ArrangeGiftStatus()
    {
        // A listed user has a gift cooldown, so the row shows the timer instead of the support
        // button.
        if (LegendaryTeam.Instance.GuildController.GuildGiftFriendsLimitedUsers.ContainsKey(GuildMemberSummary.ProfileSummary.UserID))
        {
            LabelSupportTimer.gameObject.SetActive(true);
            // Stop before Start so a row never runs two countdowns at once, for example when a
            // reused row is refreshed.
            StopCoroutine("GiftCountDown");
            StartCoroutine("GiftCountDown");
            SupportButtonTransform.gameObject.SetActive(false);
        }
        else
        {
            LabelSupportTimer.gameObject.SetActive(false);
            StopCoroutine("GiftCountDown");
            SupportButtonTransform.gameObject.SetActive(true);
            MemberValueTransform.gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// Only started after ArrangeGiftStatus has found this user's key, so the dictionary lookup
    /// below has an entry. It counts a local copy down one second per wait instead of re-reading
    /// the clock.
    /// </summary>
    IEnumerator GiftCountDown()
    {
        _isTimerCoroutineWorking = true;

        var timeLeft = LegendaryTeam.Instance.GuildController.GuildGiftFriendsLimitedUsers[GuildMemberSummary.ProfileSummary.UserID].Subtract(LegendaryTeamUtils.LTDateTimeNow);
        // Loops while any positive time remains, since TotalDays is fractional.
        while (timeLeft.TotalDays > 0)
        {
            timeLeft = timeLeft.Subtract(System.TimeSpan.FromSeconds(1));
            // Shows only the Hours, Minutes and Seconds components of the remaining span.
            LabelSupportTimer.text = string.Format("{0:00}:{1:00}:{2:00}", timeLeft.Hours, timeLeft.Minutes, timeLeft.Seconds);
            yield return new WaitForSeconds(1f);
        }

        // Guarded because the entry may already have been removed elsewhere during the countdown.
        if (LegendaryTeam.Instance.GuildController.GuildGiftFriendsLimitedUsers.ContainsKey(GuildMemberSummary.ProfileSummary.UserID))
        {
            LegendaryTeam.Instance.GuildController.GuildGiftFriendsLimitedUsers.Remove(GuildMemberSummary.ProfileSummary.UserID);
            LegendaryTeam.Instance.GuildController.RemoveLimitedUser(GuildMemberSummary.ProfileSummary.UserID);
        }

        _isTimerCoroutineWorking = false;
        // With the entry gone, this re-check shows the support button again.
        ArrangeGiftStatus();
    }
}
