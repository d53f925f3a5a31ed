/*
 * On each click, finds the InboxMessageScrollViewItem on this object or a parent and deletes that
 * message.
 */
using UnityEngine;

public class InboxMessage_RemoveMessage : MonoBehaviour
{
    private InboxMessageScrollViewItem _inboxMessageScrollViewItem;

    private void OnClick()
    {
        _inboxMessageScrollViewItem = GetComponentInParent<InboxMessageScrollViewItem>();
        _inboxMessageScrollViewItem.RemoveMessageItem();
    }
}
