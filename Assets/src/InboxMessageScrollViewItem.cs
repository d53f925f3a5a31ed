/*
 * One row in the pooled inbox list: PopulateItem fills its widgets from a mail summary, and its
 * buttons read the mail, delete it or open the sender's profile. Reading fetches the full mail
 * from the server unless the inbox controller already cached it. It then colors the row as read,
 * caches the mail, registers this row as the controller's current item and opens the larger
 * message view. Deleting removes the summary from the controller's list and dictionary, removes
 * the row from the scroll view and sends the accumulated deleted-id list to the server. A ReadAt
 * year before 1980 means never read, and PlayerPrefs keyed by mail id hold a local read count.
 */
using System;
using System.Collections.Generic;
using LegendaryLibrary.Models.General.MailboxData;
using LegendaryLibrary.Models.General.ProfileData;
using LegendaryLibrary.Photon.Operations;
using UnityEngine;

public class InboxMessageScrollViewItem : Assets.Dranolio.PanScrollView.PanScrollViewItem<MailSummary>
{
    public MailSummary MailSummary;
    public ProfileSummary ProfileSummary;
    public Mail Message;

    public UITexture FBUserPicture;
    public UISprite CharacterPicture;
    public UILabel UserNameLabel;
    public UILabel UserRankLabel;
    public UILabel MessageSubjectLabel;
    public UILabel GuildNameLabel;
    public UISprite UserLeagueSprite;
    public UILabel MessageTimeLabel;
    public UISprite BackgroundSprite;
    public Transform ProfileButton;
    public UISprite AttachmentSprite;

    /// <summary>
    /// Set in PopulateItem from ReadAt and used there only to pick the background color.
    /// </summary>
    private bool _isRead;
    private bool _isProfilePictureDownload;

    /// <summary>
    /// The user clicks the read button.
    /// </summary>
    public void ReadButtonClick()
    {
        // Cached mail is shown at once through the same completion handler; otherwise the handler
        // is subscribed before the request is posted and removes itself when it runs.
        if (!LegendaryTeam.Instance.CommonUIController.InboxController.InboxMessageContentInstantiatedSlots.ContainsKey(MailSummary.MailID))
        {
            LegendaryTeam.Instance.Game.GetMailCompleted += Game_GetMailCompleted;
            PhotonGameClient.Instance.PostGetMailRequest(MailSummary.MailID);
        }
        else
        {
            Game_GetMailCompleted(true, LegendaryTeam.Instance.CommonUIController.InboxController.InboxMessageContentInstantiatedSlots[MailSummary.MailID]);
        }

        // The unread counter drops only the first time, because ReadAt is set to now right away.
        // This happens whether the fetch is still pending or later fails, so a second click on the
        // same summary skips it.
        if (MailSummary.ReadAt.Year < 1980)
        {
            LegendaryTeam.Instance.CommonUIController.InboxController.MessageCount--;
            MailSummary.ReadAt = DateTime.UtcNow;
        }
    }

    /// <summary>
    /// Unsubscribes first, so one request runs this handler once; on failure only an information
    /// screen is shown and the row color stays as it was.
    /// </summary>
    private void Game_GetMailCompleted(bool isSuccessful, Mail mail)
    {
        LegendaryTeam.Instance.Game.GetMailCompleted -= Game_GetMailCompleted;

        if (!isSuccessful)
        {
            LegendaryTeam.Instance.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, Loc.Facebook_Send_Request_Failed, 0, 0, string.Empty, true,
                                                                                           string.Empty, string.Empty, InformationScreenButtons.None);
            return;
        }

        Message = mail;
        BackgroundSprite.color = LegendaryTeam.Instance.CommonUIController.InboxController.ReadColor;
        //the list of the read items
        LegendaryTeam.Instance.CommonUIController.InboxController.ReadItemsUniqueIds.Add(MailSummary.MailID);
        //the list that caches the slots that has been shown before
        if (!LegendaryTeam.Instance.CommonUIController.InboxController.InboxMessageContentInstantiatedSlots.ContainsKey(MailSummary.MailID))
        {
            LegendaryTeam.Instance.CommonUIController.InboxController.InboxMessageContentInstantiatedSlots.Add(MailSummary.MailID, mail);
        }
        // The controller keeps this row as its current item; the report button reads MailSummary
        // and Message from it.
        LegendaryTeam.Instance.CommonUIController.InboxController.InboxMessageScrollViewItem = this;
        LegendaryTeam.Instance.CommonUIController.InboxController.OpenBiggerMessageSlot(mail);

        // PlayerPrefs hold a per-mail count keyed by mail id. Only types ordered after
        // ServerUnicast raise it, and PopulateItem treats a count of 1 or more as read.
        var readAmount = PlayerPrefs.GetInt(MailSummary.MailID, 0);
        if (Message.Type > MailType.ServerUnicast)
        {
            PlayerPrefs.SetInt(MailSummary.MailID, ++readAmount);
        }


    }

    public void ProfileButtonClicked()
    {
        LegendaryTeam.Instance.CommonUIController.PlayerController.OthersProfileButtonClicked(MailSummary.Sender.ProfileSummary.UserID, MailSummary.Sender.ProfileSummary.PlatformUserID);
    }

    /// <summary>
    /// Deletes and hides in Inbox.
    /// </summary>
    public void RemoveMessageItem()
    {
        // Only an unread message lowers the unread counter when deleted, since reading one has
        // already counted it down and set ReadAt.
        if (MailSummary.ReadAt.Year < 1980)
        {
            LegendaryTeam.Instance.CommonUIController.InboxController.MessageCount--;
        }
        //the list of the deleted items
        LegendaryTeam.Instance.CommonUIController.InboxController.DeletedItemsUniqueIds.Add(MailSummary.MailID);
        //remove item from lists
        LegendaryTeam.Instance.CommonUIController.InboxController.MailSummariesList.Remove(MailSummary);
        // The summary is removed from both the list and the id-keyed dictionary; the empty-inbox
        // background below depends on the dictionary's count.
        LegendaryTeam.Instance.CommonUIController.InboxController.MailSummaries.Remove(MailSummary.MailID);
        //call remove item from scroll view
        LegendaryTeam.Instance.CommonUIController.InboxController.InboxMessageScrollView.RemoveItem(Index);
        //show background message
        LegendaryTeam.Instance.CommonUIController.InboxController.InboxNoMessage.gameObject.SetActive((LegendaryTeam.Instance.CommonUIController.InboxController.MailSummaries.Count <= 0));

        //send message deleted list to server
        PhotonGameClient.Instance.PostDeleteMailsRequest(LegendaryTeam.Instance.CommonUIController.InboxController.DeletedItemsUniqueIds);
    }

    public override void PopulateItem(MailSummary mailSummary)
    {
        // The GameObject is named by its zero-padded index, so index 7 gives 0007.
        name = Index.ToString("0000");
        MailSummary = mailSummary;
        ProfileSummary = mailSummary.Sender.ProfileSummary;
        _isRead = MailSummary.ReadAt.Year >= 1980;


        // Any non-Default type is shown as a system message: the logo texture and the moderator
        // guild label, with no rank, league or hero picture.
        if (MailSummary.Type != MailType.Default)
        {
            UserLeagueSprite.gameObject.SetActive(false);
            UserRankLabel.gameObject.SetActive(false);
            CharacterPicture.enabled = false;
            FBUserPicture.enabled = true;
            FBUserPicture.mainTexture = LegendaryTeam.Instance.CommonUIController.InboxController.LTlogo;
            GuildNameLabel.text = Loc.InboxItem_GuildName_Moderator;
            MessageTimeLabel.text = LegendaryTeamUtils.GetTime(MailSummary.SentAt, LegendaryTeamUtils.LTDateTimeNow);
        }
        else
        {
            UserRankLabel.text = MailSummary.Sender.ProfileSummary.Rank.ToString();
            UserLeagueSprite.spriteName = string.Format("crystal{0}", MailSummary.Sender.ProfileSummary.League);
            if (string.IsNullOrEmpty(ProfileSummary.GuildInfo.GuildName))
            {
                GuildNameLabel.text = Loc.InboxItem_GuildName_LonelyWarrior;
            }
            else
            {
                GuildNameLabel.text = ProfileSummary.GuildInfo.GuildName;
            }
            // Default mail loads the sender's avatar into the texture and the hero sprite through
            // the avatar controller.
            LegendaryTeam.Instance.CommonUIController.AvatarController.PlaceAvatar(MailSummary.Sender.ProfileSummary.PlatformUserID, FBUserPicture, MailSummary.Sender.ProfileSummary.HighestLevelHero, CharacterPicture);
            MessageTimeLabel.text = LegendaryTeamUtils.GetTime(MailSummary.SentAt, LegendaryTeamUtils.LTDateTimeNow);
        }

        AttachmentSprite.gameObject.SetActive((MailSummary.BoundAttachmentTypes.Count > 0));

        // The row counts as read if the server's ReadAt year is 1980 or later, or if the local
        // PlayerPrefs count for this mail id is at least 1.
        if (_isRead || PlayerPrefs.GetInt(mailSummary.MailID, 0) >= 1)
        {
            BackgroundSprite.color = LegendaryTeam.Instance.CommonUIController.InboxController.ReadColor;
        }
        else
        {
            BackgroundSprite.color = LegendaryTeam.Instance.CommonUIController.InboxController.UnReadColor;
        }

        UserNameLabel.text = MailSummary.Sender.ProfileSummary.UserName;
        if (MailSummary.Type== MailType.GuestMail)
        {
            MessageSubjectLabel.text = Loc.GuestMessage_Title;
        }
        else
        {
            // A subject containing Mail_Title is treated as a localization key and resolved with
            // Loc.Get; any other subject is shown as sent.
            MessageSubjectLabel.text = MailSummary.Subject.Contains("Mail_Title") ? Loc.Get(MailSummary.Subject) : MailSummary.Subject;
        }

    }
}
