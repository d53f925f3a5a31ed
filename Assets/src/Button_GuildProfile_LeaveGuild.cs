/*
 * Plays the button sound and asks the guild profile window to leave the guild.
 */
using UnityEngine;

public class Button_GuildProfile_LeaveGuild : MonoBehaviour
{
	private void OnClick ()
    {
        LegendaryTeam.Instance.CommonUIController.FireGuiButtonPressed();
        LegendaryTeam.Instance.GuildController.GuildMainWindowController.GuildProfileWindow.LeaveGuild();
	}
}
