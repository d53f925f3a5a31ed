/*
 * Drives the general settings window. On enable it resets which sections are visible, fills the
 * Facebook and notification labels, and subscribes to the game's progress-cleared and user-deleted
 * events; on disable it drops them. Turning notifications on first requests a device token and
 * reports it to the server when that step completes, while turning them off reports at once.
 * Account deletion and progress clearing are chains of callbacks: close the confirm window, send a
 * server operation, handle its response, wait for the game's completion event, close this window,
 * log out, and show the result once a window opens afterwards. Each handler unsubscribes itself
 * when its event arrives.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.GUI.CommonUI.LegendaryButtonExtensions;
using Assets.Scripts.GUI.Window;
using ExitGames.Client.Photon;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Photon.Operations;
using UnityEngine;

public class Window_MainMenu_GeneralSettings : MonoBehaviour
{
	#region Vars
    
	/// <summary>
	/// Filled from LegendaryTeam.Instance on the first read of LT; being static, it is shared by
	/// every instance of this window.
	/// </summary>
	private static LegendaryTeam _lt;
    
	public UILabel LabelFacebookStatus;
	public UILabel LabelNotificationsStatus;
	public UISprite FacebookBackgroundSprite;
	public Transform ButtonLogOut;
	public Transform ClearProgressFacebookWindow;
	public UIGrid Grid;
	public Transform CreditsWindow;
	public Transform FacebookConnect;
	public Transform ControlsWindow;
	public Transform Facebook;
	public Transform Controls;
	public Transform Notifications;
	public Button_Settings_DeleteAccount ButtonDeleteAccount;
    
	#endregion

	#region Properties
    
	public static LegendaryTeam LT 
	{
		get { return _lt ?? (_lt = LegendaryTeam.Instance); }
	}

	public bool IsMusicEnable { get; set; }

	public bool IsSoundEnable { get; set; }

	public float SoundVolumeAmount { get; set; }

	public float MusicVolumeAmount { get; set; }

	#endregion
    
	#region Functions

	private void OnEnable()
	{
		CreditsWindow.gameObject.SetActive(false);
		Facebook.gameObject.SetActive(true);
		Controls.gameObject.SetActive(true);
		Notifications.gameObject.SetActive(true);
		
		// Each time the window opens, the log-out button is made fully opaque and clickable again.
		ButtonLogOut.GetComponent<UISprite>().alpha = 1;
		ButtonLogOut.gameObject.GetComponent<Collider>().enabled = true;

		Grid.Reposition();

		InstantiateLabels();

		// These handlers are removed in OnDisable, so delete and clear completions reach this
		// class only while the window is enabled.
		LT.Game.UserProgressCleared += Settings_UserProgressCleared;
		LT.Game.DeleteUserCompleted += Settings_DeleteUserCompleted;

		// The grid is laid out once above and again after the next fixed update, through
		// DoAfterFixedUpdate.
		LT.DoAfterFixedUpdate(() => Grid.Reposition());
	}

	private void OnDisable()
	{
		// The child window is closed only if a window tagged Settings is still open.
		if (WindowController.Instance.IsWindowOpenedByType(WindowTags.Settings))
		{
			WindowController.Instance.CloseChildWindow(VisibleResourceBars.Automatic);
		}

		LT.Game.UserProgressCleared -= Settings_UserProgressCleared;
		LT.Game.DeleteUserCompleted -= Settings_DeleteUserCompleted;
	}

	/// <summary>
	/// Bildirimler ile ilgili tum operasyonlari gerceklestirecek fonksiyon. Bu fonksiyon 3 nedenden otuer tetiklenebilir; 
	/// 1-) Ayarlar penceresindeki checkbox butonuna basilip aktif edilince, 
	/// 2-) Ayarlar penceresindeki checkbox butonuna basilip pasif edilince, 
	/// 3-) Giris operasyonlari tamamlandiktan sonra,
	/// </summary>
	public void NotificationsOperations(bool value, string rID = "")
	{
		// A client that exists but is disconnected leaves the setting unchanged and unsaved, with
		// an offline notice if this window is open; a null client does not stop the change.
		if (PhotonGameClient.Instance != null && PhotonGameClient.Instance.State == ClientState.Disconnected)
		{
			if (WindowController.Instance.IsWindowOpened(WindowIdentifiers.MainMenuGeneralSettings))
			{
				// informasyon ekranini ac
				LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, Loc.GoOnline_Error, 0, 0, string.Empty, true, string.Empty, string.Empty, InformationScreenButtons.None);
			}

			return;
		}

		LT.IsNotificationsEnable = value;

		if (LT.IsNotificationsEnable) //ilk acildiysa
		{
			LabelNotificationsStatus.text = string.Format("({0})", Loc.Settings_Notifications_On);
			DranolioNotification.NotificationOperationsCompleted += DranolioNotification_NotificationOperationsCompleted;
			// RequestDeviceToken answers through NotificationOperationsCompleted, whose handler
			// unsubscribes itself and posts the change with the rID it receives.
			DranolioNotification.RequestDeviceToken(LT.UserData.UserId);
		}
		else // kapatilmissa
		{
			LabelNotificationsStatus.text = string.Format("({0})", Loc.Settings_Notifications_Off);
			// Turning notifications off posts straight away with the caller's rID and isLogOut
			// false.
			NotificationPhotonEvent(false, rID, false);
		}

		// Saved in both branches, after the label and flag have already changed.
		LT.SaveGeneralSettings();
	}

	/// <summary>
	/// Uygulamaya gore bildirim islemleri tamamlandi bilgisini sunucuya gonderecek callback event
	/// </summary>
	private void DranolioNotification_NotificationOperationsCompleted(bool isSuccessful, string rID)
	{
		// isSuccessful is not checked; the server is always told notifications are on.
		DranolioNotification.NotificationOperationsCompleted -= DranolioNotification_NotificationOperationsCompleted;
		NotificationPhotonEvent(true, rID);
	}

	/// <summary>
	/// Bildirimler acikliga gore sunucuya gonderilen operations ->if value = true or if value =false
	/// </summary>
	public void NotificationPhotonEvent(bool value, string rID = "", bool isLogOut = false)
	{
		// With no client instance, nothing is sent and no message is shown.
		if (PhotonGameClient.Instance != null)
		{
			PhotonGameClient.Instance.PostChangeNotificationRequest(value, LT.CurrentDeviceType, rID, isLogOut);
		}
	}

	public void InstantiateLabels()
	{
		// Facebook users get the connected label, a blue background, a disabled connect collider
		// and clear-progress wording on the delete button; other platforms get the not-connected
		// variants and delete-account wording.
		if (LT.PlatformType == PlatformTypes.Facebook)
		{
			LabelFacebookStatus.text = string.Format("({0})", Loc.Settings_Facebook_Connected);
			FacebookBackgroundSprite.color = new Color(0.368f, 0.686f, 1f);
			FacebookConnect.GetComponent<Collider>().enabled = false;
			ButtonDeleteAccount.DescLabel.text = Loc.Settings_Clear_Your_Progress_Label;
		}
		else
		{
			LabelFacebookStatus.text = string.Format("({0})", Loc.Settings_Facebook_NotConnected);
			FacebookBackgroundSprite.color = new Color(0.882f, 0.807f, 0.741f);
			FacebookConnect.GetComponent<Collider>().enabled = true;
			ButtonDeleteAccount.DescLabel.text = Loc.Settings_Delete_Your_Account_Label;
		}

		if (LT.IsNotificationsEnable)
		{
			LabelNotificationsStatus.text = string.Format("({0})", Loc.Settings_Notifications_On);
		}
		else
		{
			LabelNotificationsStatus.text = string.Format("({0})", Loc.Settings_Notifications_Off);
		}
	}

	public void LogOutOperations()
	{
		LT.StartLogOutOperations();
	}

	#endregion

	#region Delete Account

	public void DeleteAccount()
	{
		// The loading screen goes up before the confirm window closes; the rest of the chain
		// continues in SettingsDeleteAccount_WindowClosed.
		LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Loading, string.Empty, 0, 0, "InformationScreen_", true, string.Empty, string.Empty, InformationScreenButtons.None);
		WindowController.Instance.CloseChildWindow(WindowIdentifiers.SettingsDeleteAccountWindow, VisibleResourceBars.Automatic, SettingsDeleteAccount_WindowClosed);
	}

	private void SettingsDeleteAccount_WindowClosed()
	{
		if (PhotonGameClient.Instance == null)
		{
			LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, Loc.GoOnline_Error, 0, 0, string.Empty, true, string.Empty, string.Empty, InformationScreenButtons.None);
			return;
		}

		// Subscribed before posting, so that completion of the notification-off request, sent with
		// isLogOut true, triggers the delete request.
		LT.Game.ToogleNotificationCompleted += SettingsDeleteAccount_ToogleNotificationCompleted;
		NotificationPhotonEvent(false, string.Empty, true);
	}

	private void SettingsDeleteAccount_ToogleNotificationCompleted()
	{
		LT.Game.ToogleNotificationCompleted -= SettingsDeleteAccount_ToogleNotificationCompleted;

		// The client is checked again because it may be gone by the time the notification request
		// completes.
		if (PhotonGameClient.Instance != null)
		{
			PhotonGameClient.OperationResponseReceived += SettingsDeleteAccount_OperationResponseReceived;
			SendDeleteAccountRequestToServer();
		}
		else
		{
			LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, Loc.GoOnline_Error, 0, 0, string.Empty, true, string.Empty, string.Empty, InformationScreenButtons.None);
		}
	}

	private void SendDeleteAccountRequestToServer(string password = "", string email = "")
	{
		// Password and email default to empty strings; the only caller shown passes neither.
		PhotonGameClient.Instance.SendOperationRequest(OperationCode.DeleteUser, new Dictionary<byte, object> { { (byte)ParameterCode.Password, password }, { (byte)ParameterCode.EmailAddress, email } });
	}

	private void SettingsDeleteAccount_OperationResponseReceived(OperationCode operationCode, OperationResponse operationResponse, bool isSuccess)
	{
		// Responses to other operations leave this handler subscribed for the DeleteUser reply.
		if (operationCode != OperationCode.DeleteUser)
		{
			return;
		}

		PhotonGameClient.OperationResponseReceived -= SettingsDeleteAccount_OperationResponseReceived;
		Debug.LogWarning("Delete Account Return Code ->" + (ErrorCode)operationResponse.ReturnCode);
		if (isSuccess)
		{
			// On success, the difficulty choice is reset to 1 and the continent and per-user offer
			// keys are removed; the chain then moves on in Settings_DeleteUserCompleted, raised
			// through LT.Game.
			PlayerPrefs.SetInt("selectedDifficultyId", 1);
			// localde oyuncu icin kayitli olan son secilen kita
			PlayerPrefs.DeleteKey("LastUnlockedContinent");
			// player pref te o anki ip uzerindeki offerlarin isseti
			PlayerPrefs.DeleteKey("gSOfferSet" + LT.UserData.UserId);
			// player prefte yine ip uzerinde o an gosterilmis olan offerlar kaydi
			PlayerPrefs.DeleteKey("gSShownOffers" + LT.UserData.UserId);

			LT.SocialControl.GameFriendsPlayerProgresses.Clear();

			LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Loading, string.Empty, 0, 0, "InformationScreen_", true, string.Empty, string.Empty, InformationScreenButtons.None);
		}
		else if (operationResponse.ReturnCode == (short)ErrorCode.UserDeleteError_HasFederationOwnership)
		{
			LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, Loc.Guild_DeleteAccount_AssignModerator, 0, 0, string.Empty, true, string.Empty, string.Empty, InformationScreenButtons.None);
		}
		else
		{
			LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, Loc.Settings_Delete_Your_Account_Unsuccessful, 0, 0, string.Empty, true, string.Empty, string.Empty, InformationScreenButtons.None);
		}
	}

	/// <summary>
	/// kullanicinin user table inden silinmesi tamamlandiysa
	/// </summary>
	private void Settings_DeleteUserCompleted(bool isSuccessful)
	{
		if (!isSuccessful)
		{
			LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, Loc.Settings_Delete_Your_Account_Unsuccessful, 0, 0, string.Empty, true, string.Empty, string.Empty, InformationScreenButtons.None);
		}
		else // delete user operation was successful
		{
			// This settings window is closed first, and logging out happens only in the close
			// callback.
			WindowController.Instance.CloseChildWindow(WindowIdentifiers.MainMenuGeneralSettings, VisibleResourceBars.Automatic, DeleteAccountGeneralSettings_WindowClosed);
		}
	}

	private void DeleteAccountGeneralSettings_WindowClosed()
	{
		// Subscribed before LogOut so that the first window opened afterwards shows the success
		// message.
		WindowController.WindowOpened += DeleteAccount_AuthWindowOpened;
		LT.LogOut();
	}

	private void DeleteAccount_AuthWindowOpened(WindowData windowData)
	{
		// Reacts to the first window opened, of any type, unlike ClearProgress_AuthWindowOpened,
		// which waits for an Authorization window.
		WindowController.WindowOpened -= DeleteAccount_AuthWindowOpened;

		if (LT.PlatformType == PlatformTypes.Facebook)
		{
			LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Success, Loc.Settings_Delete_Your_FacebookAccount_Successful, 0, 0, "InformationScreen_", true, string.Empty, string.Empty, InformationScreenButtons.None);
		}
		else
		{
			LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Success, Loc.Settings_Delete_Your_Account_Successful, 0, 0, "InformationScreen_", true, string.Empty, string.Empty, InformationScreenButtons.None);
		}
	}

	#endregion Delete Account

	#region Clear Progess

	/// <summary>
	/// kullanicin facebook login oldugu durumda clear your progress butonuna str
	/// </summary>
	public void ClearProgress()
	{
		LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Loading, string.Empty, 0, 0, "InformationScreen_", true, string.Empty, string.Empty, InformationScreenButtons.None);
		// clear your progress penceresinin kapatilmasi tetiklenir
		WindowController.Instance.CloseChildWindow(WindowIdentifiers.SettingsClearProgressWindow, VisibleResourceBars.Automatic, CompleteClearUserProgressOperations);
	}

	private void CompleteClearUserProgressOperations()
	{
		// The offline notice appears instead of a request when there is no client instance.
		if (PhotonGameClient.Instance != null) //facebook user icin kullanilan operation
		{
			PhotonGameClient.OperationResponseReceived += SettingsClearProgress_OperationResponseReceived;
			SendClearProgressRequestToServer();
		}
		else
		{
			LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, Loc.GoOnline_Error, 0, 0, string.Empty, true, string.Empty, string.Empty, InformationScreenButtons.None);
		}
	}

	/// <summary>
	/// facebok icin clear user progress islemi gonderiyoruz.
	/// </summary>
	private void SendClearProgressRequestToServer()
	{
		// The request carries no parameters.
		PhotonGameClient.Instance.SendOperationRequest(OperationCode.ClearUserProgress);
	}

	private void SettingsClearProgress_OperationResponseReceived(OperationCode operationCode, OperationResponse operationResponse, bool isSuccess)
	{
		// Other operation codes are ignored, and the handler stays subscribed.
		if (operationCode != OperationCode.ClearUserProgress)
		{
			return;
		}

		PhotonGameClient.OperationResponseReceived -= SettingsClearProgress_OperationResponseReceived;

		// Success only resets local keys and shows nothing new; the flow continues in
		// Settings_UserProgressCleared.
		if (isSuccess)
		{
			Debug.LogWarning("Clear Progress OK!");

			PlayerPrefs.SetInt("selectedDifficultyId", 1);
			// localde oyuncu icin kayitli olan son secilen kita
			PlayerPrefs.DeleteKey("LastUnlockedContinent");
			// player pref te o anki ip uzerindeki offerlarin isseti
			PlayerPrefs.DeleteKey("gSOfferSet" + LT.UserData.UserId);
			// player prefte yine ip uzerinde o an gosterilmis olan offerlar kaydi
			PlayerPrefs.DeleteKey("gSShownOffers" + LT.UserData.UserId);
		}
		else if (operationResponse.ReturnCode == (short)ErrorCode.UserDeleteError_HasFederationOwnership)
		{
			LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, Loc.Guild_DeleteAccount_AssignModerator, 0, 0, string.Empty, true, string.Empty, string.Empty, InformationScreenButtons.None);
		}
		else
		{
			LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, Loc.Settings_Clear_User_Progress_Unsuccessful, 0, 0, string.Empty, true, string.Empty, string.Empty, InformationScreenButtons.None);
		}
	}

	/// <summary>
	/// user , sunucudan gelen progress verilerini tamamlayip uygulamaya kaydetmistir.
	/// </summary>
	private void Settings_UserProgressCleared(bool isSuccessful)
	{
		if (!isSuccessful)
		{
			LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, Loc.Settings_Clear_User_Progress_Unsuccessful, 0, 0, string.Empty, true, string.Empty, string.Empty, InformationScreenButtons.None);
		}
		else // clear your progress operation was successful
		{
			// Closing this window comes before logging out, just as on the delete path.
			WindowController.Instance.CloseChildWindow(WindowIdentifiers.MainMenuGeneralSettings, VisibleResourceBars.Automatic, ClearProgressGeneralSettings_WindowClosed);
		}
	}

	private void ClearProgressGeneralSettings_WindowClosed()
	{
		// Subscribed before LogOut so the window opened by logging out can be caught.
		WindowController.WindowOpened += ClearProgress_AuthWindowOpened;
		LT.LogOut();
	}

	private void ClearProgress_AuthWindowOpened(WindowData windowData)
	{
		// Checks whether any Authorization-tagged window is open rather than inspecting
		// windowData, and stays subscribed until one is.
		if (!WindowController.Instance.IsWindowOpenedByType(WindowTags.Authorization))
		{
			return;
		}

		WindowController.WindowOpened -= ClearProgress_AuthWindowOpened;
		// Once the success notice is closed, ClearProgressInfo_InfoScreenClosed reconnects.
		WindowController.WindowClosed += ClearProgressInfo_InfoScreenClosed;
		LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, Loc.Settings_Clear_User_Progress_Successful, 0, 0, string.Empty, true, string.Empty, string.Empty, InformationScreenButtons.None);
	}

	private void ClearProgress_MainMenuWindowOpened(LegendaryTeamWindows curWindow)
	{
		if (curWindow != LegendaryTeamWindows.MainMenu)
		{
			return;
		}

		LT.MainWindowChanged -= ClearProgress_MainMenuWindowOpened;
		WindowController.WindowClosed += ClearProgressInfo_InfoScreenClosed;
		LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, Loc.Settings_Clear_User_Progress_Successful, 0, 0, string.Empty, true, string.Empty, string.Empty, InformationScreenButtons.None);
	}

	private void ClearProgressInfo_InfoScreenClosed(WindowData windowData)
	{
		// Closing any other window is ignored, and the handler stays subscribed.
		if (windowData.WindowIdentifier != WindowIdentifiers.InformationScreenCommon)
		{
			return;
		}

		WindowController.WindowClosed -= ClearProgressInfo_InfoScreenClosed;
		LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Loading, string.Empty, 0, 0, "InformationScreen_", true, string.Empty, string.Empty, InformationScreenButtons.None);
		// A loading screen covers the reconnection, which ends the clear-progress chain.
		LT.AuthorizationMenuController.ConnectWithFacebook();
	}
	#endregion Clear Progess
}
