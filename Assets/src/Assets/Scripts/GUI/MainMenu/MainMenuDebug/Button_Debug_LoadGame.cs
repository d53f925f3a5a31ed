/*
 * Asks the server to load the account stored under the name typed into a label. On success it runs
 * the settings window's log-out steps so the client restarts with that account. OnClick checks the
 * input, subscribes the handler to the shared static response event and sends the request, and the
 * handler removes itself once the LoadGame reply arrives.
 */
using UnityEngine;
using LegendaryLibrary.Photon.Operations;
using System.Collections.Generic;
using LegendaryLibrary.Models.General.CharacterData;
using LegendaryLibrary.Models.Documents.User;
using LegendaryLibrary.Models.General.SocialData;
using LegendaryLibrary.Models.General.MailboxData;
using LegendaryLibrary.Models.General.AchievementsData;
using ExitGames.Client.Photon;
using LegendaryLibrary.Models.General;

namespace Assets.Scripts.GUI.MainMenu.MainMenuDebug {
	public class Button_Debug_LoadGame : MonoBehaviour {
		public UILabel UserNameLabel;

		private void OnClick () {
			if (string.IsNullOrEmpty (UserNameLabel.text)) {
				LegendaryTeam.Instance.InformationScreenController.InitializeInformationScreen (InformationScreenTypes.Error, "YOU SHOULD ENTER SAVE NAME TO LOAD!");
				return;
			}
			// The handler is subscribed before the request goes out, so it is in place whenever
			// the response comes back.
			PhotonGameClient.OperationResponseReceived += LoadGameResponseReceived;
			PhotonGameClient.Instance.SendOperationRequest (OperationCode.LoadGame, new Dictionary<byte, object>{{(byte)ParameterCode.UserId,UserNameLabel.text}}, RequestTypes.ChangeEvent);
		}

		private void LoadGameResponseReceived (OperationCode operationCode,OperationResponse response,bool isSuccess) {
			// The static event carries responses for every operation, so other codes are ignored
			// and the handler stays subscribed until its own reply comes.
			if (operationCode != OperationCode.LoadGame) {
				return;
			}
			PhotonGameClient.OperationResponseReceived -= LoadGameResponseReceived;
			if (!isSuccess) {
				Debug.LogError ("DebugLoadAccount with error code : " + (ErrorCode)response.ReturnCode);
				return;
			}
			LegendaryTeam.Instance.MainMenuController.SettingsWindow.LogOutOperations ();
			LegendaryTeam.Instance.InformationScreenController.InitializeInformationScreen (InformationScreenTypes.Error, "ACCOUNT IS LOADED!");
		}
	}
}
