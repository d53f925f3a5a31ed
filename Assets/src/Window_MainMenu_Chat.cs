/*
 * Hands a reset of the chat scroll view to DoAfterFixedUpdate each time this object is enabled.
 */
using UnityEngine;

public class Window_MainMenu_Chat : MonoBehaviour
{
    void OnEnable()
    {
        LegendaryTeam.Instance.DoAfterFixedUpdate(LegendaryTeam.Instance.ChatController.ChatScrollView.Reset);
    }
}
