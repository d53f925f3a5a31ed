using UnityEngine;

/// <summary>
/// One attachment shown in an opened mail.
/// </summary>
public class InboxAttachmentSlot : MonoBehaviour
{
}
