using System.Collections.Generic;
using System.Linq;
using LegendaryLibrary.Models.General.MailboxData;
using UnityEngine;

/// <summary>
/// The inbox: keeps the mail summaries the server sent, the unread count, the mails already
/// fetched, and switches between the mail list, a read mail and the compose window.
/// </summary>
public class InboxController : MonoBehaviour
{
    public ComposeMessageController ComposeMessageController;
    public InboxMessageScrollView InboxMessageScrollView;
    public InboxMessageSlotBig BiggerMessageSlot;
    public Transform MailBox;
    public Transform ReadMessage;
    public Transform ComposeMessage;
    public Transform InboxNoMessage;
    public Texture LTlogo;
    public Color ReadColor = Color.white;
    public Color UnReadColor = Color.yellow;

    /// <summary>
    /// Unread mails; the left slide box shows it in its bubble.
    /// </summary>
    public int MessageCount { get; set; }

    /// <summary>
    /// The list row whose mail is open, or was opened last.
    /// </summary>
    public InboxMessageScrollViewItem InboxMessageScrollViewItem { get; set; }

    public Dictionary<string, MailSummary> MailSummaries = new Dictionary<string, MailSummary>();
    public List<MailSummary> MailSummariesList = new List<MailSummary>();
    /// <summary>
    /// Mails already fetched, by mail id, so opening one again asks the server nothing.
    /// </summary>
    public Dictionary<string, Mail> InboxMessageContentInstantiatedSlots = new Dictionary<string, Mail>();
    public List<string> DeletedItemsUniqueIds = new List<string>();
    public List<string> ReadItemsUniqueIds = new List<string>();

    /// <summary>
    /// Mail summaries reach the client as server notifications (OnlineMode.ProcessNotificationMailData),
    /// so this shows the mailbox as the server has sent it so far.
    /// </summary>
    public void GetMailBoxFromServer()
    {
        UpdateMessages();
    }

    /// <summary>
    /// Rebuilds the list from MailSummaries, newest first, and refreshes the unread bubble.
    /// </summary>
    public void UpdateMessages()
    {
        MailSummariesList = MailSummaries.Values.OrderByDescending(mailSummary => mailSummary.SentAt).ToList();

        if (InboxNoMessage != null)
        {
            InboxNoMessage.gameObject.SetActive(MailSummaries.Count <= 0);
        }

        if (InboxMessageScrollView != null && InboxMessageScrollView.gameObject.activeInHierarchy)
        {
            InboxMessageScrollView.Initialize(MailSummariesList);
        }

        LegendaryTeam.Instance.MainMenuController.ReloadLeftSideBubbleCount();
    }

    public void OpenBiggerMessageSlot(Mail mail)
    {
        MailBox.gameObject.SetActive(false);
        ReadMessage.gameObject.SetActive(true);

        if (BiggerMessageSlot != null)
        {
            BiggerMessageSlot.LabelMessage.text = mail.Body;
            BiggerMessageSlot.LabelSentAt.text = mail.SentAt.ToLocalTime().ToString();
        }
    }

    public void CloseBiggerMessageSlot()
    {
        ReadMessage.gameObject.SetActive(false);
        MailBox.gameObject.SetActive(true);
    }

    /// <summary>
    /// Opens the profile of the sender of the open mail.
    /// </summary>
    public void OpenOthersProfile()
    {
        if (InboxMessageScrollViewItem == null)
        {
            return;
        }

        InboxMessageScrollViewItem.ProfileButtonClicked();
    }

    /// <summary>
    /// Forgets every mail of the user who logs out.
    /// </summary>
    public void Logout()
    {
        MessageCount = 0;
        InboxMessageScrollViewItem = null;
        MailSummaries.Clear();
        MailSummariesList.Clear();
        InboxMessageContentInstantiatedSlots.Clear();
        DeletedItemsUniqueIds.Clear();
        ReadItemsUniqueIds.Clear();
    }
}
