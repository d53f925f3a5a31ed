/*
 * Button handler that plays the shared button-press feedback, then sends the guild chat window's
 * current message.
 */
using UnityEngine;

public class Button_GuildChat_Send_Message : MonoBehaviour
{
	public void OnClick()
	{
		LegendaryTeam.Instance.CommonUIController.FireGuiButtonPressed();
		LegendaryTeam.Instance.GuildController.GuildChatWindow.SendChatMessage();
	}
}
