/*
 * Button handler that plays the shared press feedback, then asks the create-guild window to
 * validate and create the guild.
 */
using UnityEngine;

public class Button_Guild_CreateGuild : MonoBehaviour
{
	private void OnClick()
	{
		LegendaryTeam.Instance.CommonUIController.FireGuiButtonPressed();
		LegendaryTeam.Instance.GuildController.GuildListWindowController.CreateGuildWindow.CreateGuild();
	}
}
