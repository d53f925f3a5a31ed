/*
 * Forwards a click on an inbox row's profile button to the nearest InboxMessageScrollViewItem
 * ancestor's ProfileButtonClicked.
 */
using UnityEngine;

public class Button_InboxMessage_Profile : MonoBehaviour
{
    private InboxMessageScrollViewItem _inboxMessageScrollViewItem;

    void OnClick()
    {
        _inboxMessageScrollViewItem = GetComponentInParent<InboxMessageScrollViewItem>();
        _inboxMessageScrollViewItem.ProfileButtonClicked();
    }
}
