/*
 * Asks the server to save the current account under the name typed into a label. OnClick checks
 * the name, subscribes the response handler, sends the request and shows its message straight
 * away. The handler only logs the error code when the SaveGame reply reports failure.
 */
using UnityEngine;
using LegendaryLibrary.Photon.Operations;
using System.Collections.Generic;
using ExitGames.Client.Photon;

namespace Assets.Scripts.GUI.MainMenu.MainMenuDebug {
	public class Button_Debug_SaveGame : MonoBehaviour {
		public UILabel UserNameLabel;

		private void OnClick () {
			if (string.IsNullOrEmpty (UserNameLabel.text)) {
				LegendaryTeam.Instance.InformationScreenController.InitializeInformationScreen (InformationScreenTypes.Error, "YOU SHOULD ENTER NAME FOR SAVE!");
				return;
			}
			PhotonGameClient.OperationResponseReceived += SaveGameResponseReceived;
			PhotonGameClient.Instance.SendOperationRequest (OperationCode.SaveGame, new Dictionary<byte, object>{{(byte)ParameterCode.UserId,UserNameLabel.text}}, RequestTypes.ChangeEvent);
			LegendaryTeam.Instance.InformationScreenController.InitializeInformationScreen (InformationScreenTypes.Error, "ACCOUNT IS SAVED!");
		}

		private void SaveGameResponseReceived (OperationCode operationCode,OperationResponse response,bool isSuccess) {
			// Replies to other operations pass through the same static event and are left alone,
			// keeping the handler subscribed until its own reply arrives.
			if (operationCode != OperationCode.SaveGame) {
				return;
			}
			PhotonGameClient.OperationResponseReceived -= SaveGameResponseReceived;
			if (!isSuccess) {
				Debug.LogError ("DebugBackupAccount with error code : " + (ErrorCode)response.ReturnCode);
			}
		}
	}
}
