/*
 * Builds a debug mail addressed to the player's own id and name, serializes it to bytes and posts
 * it through the compose-mail debug request.
 */
using UnityEngine;
using LegendaryLibrary.Models.General.MailboxData;

public class Button_Debug_SendMailCompose : MonoBehaviour {

	private void OnClick () {
		UserMailContent mailContent = new UserMailContent { RecipientID = LegendaryTeam.Instance.UserData.UserId, RecipientName = LegendaryTeam.Instance.UserData.Name, Body = "Kuslar ucuyor Dunya donuyor falan filan", Subject = "Debug Message" };
		byte[] byteMailContent = mailContent.Serialize ();
		PhotonGameClient.Instance.PostDebugComposeMailRequest (byteMailContent);

	}
}
