/*
 * Asks the server to delete the Facebook-linked account and logs the player out when that
 * succeeds. OnEnable lets the button take clicks only on the Facebook platform. OnClick shows a
 * loading screen, subscribes the handler and sends the request with no parameters, and the handler
 * unsubscribes on the matching reply and either logs out or closes the loading screen.
 */
using UnityEngine;
using LegendaryLibrary.Photon.Operations;
using ExitGames.Client.Photon;
using LegendaryLibrary.Models.General;
using Assets.Scripts.GUI.Window;

public class Button_Debug_DeleteFacebookAccount : MonoBehaviour {

	private void OnClick () {
		if (PhotonGameClient.Instance != null) {
			LegendaryTeam.Instance.InformationScreenController.InitializeInformationScreen (InformationScreenTypes.Loading, string.Empty);
			PhotonGameClient.OperationResponseReceived += DeleteFacebookAccount_OperationReceived;
			PhotonGameClient.Instance.SendOperationRequest (OperationCode.DeleteFacebookAccount, null, RequestTypes.GetData);
		}
	}

	private void OnEnable () {
		// Turning off the collider is what blocks clicks on other platforms, and it is rechecked
		// each time the object is enabled.
		GetComponent <BoxCollider> ().enabled = LegendaryTeam.Instance.PlatformType == PlatformTypes.Facebook;
	}

	private void DeleteFacebookAccount_OperationReceived (OperationCode operationCode, OperationResponse operationResponse, bool isSuccess) {
		if (operationCode != OperationCode.DeleteFacebookAccount) {
			return;
		}
		// The return code is logged as a warning whether or not the call succeeded.
		Debug.LogWarning ("DeleteFacebookAccount_OperationReceived with error code : " + (ErrorCode)operationResponse.ReturnCode);
		PhotonGameClient.OperationResponseReceived -= DeleteFacebookAccount_OperationReceived;
		if (isSuccess) {
			LegendaryTeam.Instance.LogOut ();
		} else {
			LegendaryTeam.Instance.InformationScreenController.CloseInformationScreen (true);
		}
	}

	private void DeleteFacebookAccount_LogOutCompleted (bool isSuccessful) {
		if (!isSuccessful) {
			return;
		}
		WindowController.Instance.CloseChildWindow (WindowIdentifiers.LoginMenuTop, VisibleResourceBars.None, LegendaryTeam.Instance.AuthorizationMenuController.ConnectWithFacebook);
	}
}
