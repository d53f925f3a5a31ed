/*
 * Behaviour attached to a debug button object; it keeps no state of its own.
 */
using UnityEngine;

public class Button_DebugSendJoinActivity : MonoBehaviour
{
    private void OnClick()
    {
        
    }
}
