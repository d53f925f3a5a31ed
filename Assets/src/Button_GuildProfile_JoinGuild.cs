/*
 * Plays the button sound and asks the guild profile window to join the guild currently held as the
 * other guild's profile.
 */
using LegendaryLibrary.Models.Documents.Guild;
using LegendaryLibrary.Photon.Operations;
using UnityEngine;
using ExitGames.Client.Photon;

public class Button_GuildProfile_JoinGuild : MonoBehaviour
{
	private void OnClick()
	{
        LegendaryTeam.Instance.CommonUIController.FireGuiButtonPressed();
        LegendaryTeam.Instance.GuildController.GuildMainWindowController.GuildProfileWindow.JoinGuild(LegendaryTeam.Instance.GuildController.OtherGuildProfile);
	}
}
