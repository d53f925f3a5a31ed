/*
 * A simpler inbox row that shows a mail summary's sender, subject, attachment icon and read state,
 * using a string Index as the key of the mail cache. Awake takes the inbox and social controllers
 * from the game singleton. MailSummary and Index must be set before InitializeItem or a click. A
 * click reuses a cached mail or requests it from the server. On success it marks the summary read,
 * updates the counter and the read icon, caches the mail under Index and opens the larger message
 * view.
 */
using System;
using LegendaryLibrary.Models.General.MailboxData;
using UnityEngine;

public class InboxMessageSlot : MonoBehaviour
{
    public UISprite CurrentSituationSprite;
    public UISprite AttachmentSprite;

    public UITexture FBUserPicture;
    public UISprite CharacterPicture;
    public UILabel UserNameLabel;
    public UILabel UserRankLabel;
    public UISprite UserLeagueSprite;

    public UISprite BackgroundSprite;
    public Transform ProfileButton;
    public Transform FightButton;

    public bool IsBiggerSlot = false;

    /// <summary>
    /// Small slot labels
    /// </summary>
    public UILabel LabelSender; //label-----SenderName
    public UILabel LabelSubject; //label-----Subject text

    public MailSummary MailSummary;
    public string Index
    {
        get; set;
    }
    /// <summary>
    /// Small slot user profile picture
    /// </summary>
    public UITexture SenderTexture;

    protected InboxController InboxController;
    protected SocialController SocialControl;
    protected string SenderName;
    protected string Subject;
    protected string SentAt;

    private void Awake()
    {
        InboxController = LegendaryTeam.Instance.CommonUIController.InboxController;
        SocialControl = LegendaryTeam.Instance.SocialControl;
    }

    void OnEnable()
    {
    }

    void OnDisable()
    {
    }

    /// <summary>
    /// set mail summary parameters to the labels in the inbox message slot
    /// </summary>
    public void InitializeItem()
    {
        // The object is named from the sent date and time in the current culture's short formats.
        transform.name = string.Format("{0}_{1}", MailSummary.SentAt.ToShortDateString(), MailSummary.SentAt.ToShortTimeString());
        // The read icon depends only on the ReadAt year being after 1970.
        CurrentSituationSprite.spriteName = MailSummary.ReadAt.Year > 1970 ? "spriteMailRead" : "spriteMailUnRead";

        AttachmentSprite.gameObject.SetActive((MailSummary.BoundAttachmentTypes.Count > 0));
        LabelSender.text = MailSummary.Sender.ProfileSummary.UserName;
        LabelSubject.text = MailSummary.Subject;
    }

    /// <summary>
    /// Opens a big slot by request and parameters to see the attached items.
    /// </summary>
    void OnClick()
    {
        // Index serves both as the cache key and as the mail id sent in the request.
        if (!InboxController.InboxMessageContentInstantiatedSlots.ContainsKey(Index))
        {
            LegendaryTeam.Instance.Game.GetMailCompleted += Game_GetMailCompleted;
            PhotonGameClient.Instance.PostGetMailRequest(Index);
        }
        else
        {
            Game_GetMailCompleted(true, InboxController.InboxMessageContentInstantiatedSlots[Index]);
        }
    }

    private void Game_GetMailCompleted(bool isSuccessful, Mail mail)
    {
        Debug.LogWarning("Inboxmessageslot Game_GetMailCompleted");
        LegendaryTeam.Instance.Game.GetMailCompleted -= Game_GetMailCompleted;

        if (!isSuccessful)
        {
            LegendaryTeam.Instance.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, Loc.Facebook_Send_Request_Failed, 0, 0, string.Empty, true,
                                                                                           string.Empty, string.Empty, InformationScreenButtons.None);
            return;
        }

        // The counter drops only for a summary whose ReadAt year is before 1980. ReadAt is then
        // set to local now, so opening the same summary again does not lower the counter.
        if (MailSummary.ReadAt.Year < 1980)
        {
            LegendaryTeam.Instance.CommonUIController.InboxController.MessageCount--;
        }
        MailSummary.ReadAt = DateTime.Now;
        CurrentSituationSprite.spriteName = "spriteMailRead";
        if (!InboxController.InboxMessageContentInstantiatedSlots.ContainsKey(Index))
        {
            InboxController.InboxMessageContentInstantiatedSlots.Add(Index, mail);
        }
        InboxController.OpenBiggerMessageSlot(mail);
        // Each successful open adds one to the mail's local read count, whatever the mail type.
        var readAmount = PlayerPrefs.GetInt(MailSummary.MailID, 0);
        PlayerPrefs.SetInt(MailSummary.MailID, ++readAmount);
    }
}
