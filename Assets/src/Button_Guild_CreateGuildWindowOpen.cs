/*
 * Button handler that plays the shared press feedback, then switches the guild list controller to
 * its create-guild window.
 */
using UnityEngine;

public class Button_Guild_CreateGuildWindowOpen : MonoBehaviour
{
	private void OnClick()
	{
		LegendaryTeam.Instance.CommonUIController.FireGuiButtonPressed();
		LegendaryTeam.Instance.GuildController.GuildListWindowController.OpenWindow(GuildListWindows.CreateGuild);
	}
}
