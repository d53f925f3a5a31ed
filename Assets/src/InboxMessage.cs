using UnityEngine;

/// <summary>
/// Base of the inbox message views.
/// </summary>
public class InboxMessage : MonoBehaviour
{
}
