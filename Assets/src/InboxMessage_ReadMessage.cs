/*
 * On each click, finds the InboxMessageScrollViewItem on this object or a parent and calls its
 * read action.
 */
using UnityEngine;

public class InboxMessage_ReadMessage : MonoBehaviour
{
    private InboxMessageScrollViewItem _inboxMessageScrollViewItem;

    private void OnClick()
    {
        _inboxMessageScrollViewItem = GetComponentInParent<InboxMessageScrollViewItem>();
        _inboxMessageScrollViewItem.ReadButtonClick();
    }
}
