/*
 * Plays the other-button sound and reopens the guild list window.
 */
using UnityEngine;

public class Button_GuildProfile_BackButton : MonoBehaviour
{

	private void OnClick()
    {
        LegendaryTeam.Instance.CommonUIController.FireOtherGuiButtonPressed();
        LegendaryTeam.Instance.GuildController.GuildListWindowController.OpenWindow(GuildListWindows.GuildList);
    }
}
