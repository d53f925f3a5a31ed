/*
 * An expanded message view that adds to InboxMessage the body, sent-time and rank labels, the
 * reply and report buttons, a rewards panel and a scroll view. It also keeps claimed attachment
 * slots and a cache of attachment slots keyed by string.
 */
using System.Collections.Generic;
using UnityEngine;

public class InboxMessageSlotBig : InboxMessage
{
    public UILabel LabelMessage; //label-----ContentText
    public UILabel LabelSentAt; //label-----Sent
    public UILabel RankLabel;
    public Transform RewardsPanelTransform;
    public Transform ReplyButton;
    public Transform ReportButton;
    public Transform RankTransform;
    public UISprite ProfileBackgroundSprite;

    public UIScrollView ScrollView;

    public List<InboxAttachmentSlot> ClaimedAttachments = new List<InboxAttachmentSlot>();
    //the list that caches the slots that has been shown before
    public Dictionary<string, InboxAttachmentSlot> MailAttchmentInstantiatedSlots = new Dictionary<string, InboxAttachmentSlot>();
}
