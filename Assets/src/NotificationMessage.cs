/*
 * Wraps one in-game notification package and, once built from it, decides whether to show it.
 * Troop-donation notices and mail from a sender on the user's block list are dropped; everything
 * else is queued and the live notification slider is opened.
 */
using System.Collections.Generic;
using LegendaryLibrary.Models.General.Notifications;
using UnityEngine;
using LegendaryLibrary.Models.General.MailboxData;

public class NotificationMessage : MonoBehaviour {

    public NotificationMessage(InGameNotificationPackage notification)
    {
        NotificationText = notification.Text;
        NotificationTextData = notification.TextData;
        NotificationImageURL = notification.ImageURL;
        NotificationDetails = notification;
        HandleMessageAndOpenNotificiationSlider();
    }

    public NotificationMessage()
    {
        
    }

    public string NotificationText
    {
        get; set;
    }

    public List<string> NotificationTextData { get; set; }

    public string NotificationImageURL
    {
        get; set;
    }
    
    public InGameNotificationPackage NotificationDetails
    {
        get; set;
    }

    public void HandleMessageAndOpenNotificiationSlider()
    {
        // Data is cast to MailSummary only for Mail notices. NotificationDetails must already be
        // set, so with the parameterless constructor it has to be assigned before this call.
        if(NotificationDetails.Type == InGameNotificationTypes.KingdomTroopDonation ||
        (NotificationDetails.Type == InGameNotificationTypes.Mail &&
        LegendaryTeam.Instance.UserData.BlockList.Contains(((MailSummary)NotificationDetails.Data).Sender.ProfileSummary.UserID)))
        {
            return;
        }

        LegendaryTeam.Instance.CommonUIController.ServerSliderAndPopupController.LiveNotificationQueue.Enqueue(this);
        LegendaryTeam.Instance.CommonUIController.ServerSliderAndPopupController.OpenLiveNotificationSlider();
    }
}
