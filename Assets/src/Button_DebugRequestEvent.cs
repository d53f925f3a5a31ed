/*
 * Sends the server a RequestEvent operation carrying a serialized in-game notification that
 * describes an energy gift. OnClick forwards to SendMessageRequest, which builds and sends the
 * package.
 */
using UnityEngine;
using ExitGames.Client.Photon;
using LegendaryLibrary.Photon.Operations;
using LegendaryLibrary.Models.General.Notifications;
using LegendaryLibrary.Models.General.SocialData;

public class Button_DebugRequestEvent : MonoBehaviour {

	public void OnClick(){
		SendMessageRequest ();
	}

	private void CheckServerPopUpReceived(OperationCode operationCode, OperationResponse operationResponse, bool isSuccess){
		if (operationCode != OperationCode.SendPopUp) {
			return;
		}
		PhotonGameClient.OperationResponseReceived -= CheckServerPopUpReceived;
		if (isSuccess) {
			LegendaryTeam.Instance.InformationScreenController.InitializeInformationScreen (InformationScreenTypes.Information, "PopUp Received!!!",0, 0, string.Empty);
		}
	}

	private void CheckServerEventReceived(OperationCode operationCode, OperationResponse operationResponse, bool isSuccess){
		if (operationCode != OperationCode.RequestEvent) {
			return;
		}
		PhotonGameClient.OperationResponseReceived -= CheckServerEventReceived;
		if (isSuccess) {
			LegendaryTeam.Instance.InformationScreenController.InitializeInformationScreen (InformationScreenTypes.Information, "Message Received!!!",0, 0, string.Empty);
		}
	}

	public void SendMessageRequest(){
		// The gift amount is read from the server constants and is also written as a string into
		// TextData beside the gift type's name, so the gift data and the text arguments carry the
		// same number.
		InGameNotificationPackage notificationPackage = new InGameNotificationPackage{
			Data = new Gift{Amount = LegendaryTeam.Instance.GameServerConstants.EnergyGiftReward,GiftType = GiftTypes.Energy},
			ImageURL = string.Empty,
			Text = "Notification_SomeoneRequestedFromYou",
			TextData = new System.Collections.Generic.List<string>{"Ayla",LegendaryTeam.Instance.GameServerConstants.EnergyGiftReward.ToString(),GiftTypes.Energy.ToString()},
			Type = InGameNotificationTypes.Gift,
		};
		// The package goes as the bytes from its Serialize call under the InGameNotification
		// parameter code, sent as a change event.
		PhotonGameClient.Instance.SendOperationRequest (OperationCode.RequestEvent, new System.Collections.Generic.Dictionary<byte, object>{{ParameterCode.InGameNotification, notificationPackage.Serialize()}},RequestTypes.ChangeEvent);
	}

	private void SendPopUpRequest(){
		PhotonGameClient.Instance.SendOperationRequest (OperationCode.SendPopUp, new System.Collections.Generic.Dictionary<byte, object>{{ParameterCode.Text, "Hololo"}},RequestTypes.ChangeEvent);
	}
}
