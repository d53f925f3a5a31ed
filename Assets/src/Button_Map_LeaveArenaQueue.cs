/*
 * Fires the button press event and leaves the arena queue.
 */
using UnityEngine;

public class Button_Map_LeaveArenaQueue : MonoBehaviour
{
    private void OnClick()
    {
        LegendaryTeam.Instance.CommonUIController.FireGuiButtonPressed();
        LegendaryTeam.Instance.MainMenuController.LeaveArenaQueue();
    }
}
