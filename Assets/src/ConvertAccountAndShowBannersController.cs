/*
 * Runs the flow that converts a guest or iOS account to a Facebook account, plus the choice and
 * banner panels around it. OnEnable wires game events, window events and the buttons of two child
 * panels, and OnDisable unwires them. Most steps are chained through one-shot handlers on static
 * WindowController and Photon events: a handler subscribes, a window is closed or a request is
 * sent, and the callback detaches itself on its first matching event before acting. The guest name
 * and email, the account-exists flag and the conversion result are stored in fields because each
 * is produced in one callback and read in a later one.
 */
using Assets.Scripts.GUI.Window;
using LegendaryLibrary;
using LegendaryLibrary.Models.Documents.User;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Photon.Operations;
using System.Collections.Generic;
using UnityEngine;

public class ConvertAccountAndShowBannersController : MonoBehaviour
{
	/// <summary>
	/// Set by ConvertToFacebook, sent lowercased in the conversion request, copied to the user's
	/// name on success and cleared by LogOut.
	/// </summary>
	public string GuestUserName { get; set; }
	public string GuestEmail { get; set; }

	public Transform CompleteDifficultyBanner;

	public ConvertFacebookAlreadyHaveAccount ConvertFacebookAlreadyHaveAccount;
	public ShowCommonBannersController ShowCommonBannersController;

	private LegendaryTeam _lt;
	public LegendaryTeam LT
	{
		// Resolves the LegendaryTeam singleton on first access and caches it.
		get { return _lt ?? (_lt = LegendaryTeam.Instance); }
	}

	private SocialController _socialControl;

	private MainMenuController _mainMenuController;

	/// <summary>
	/// Set true on every enable and after each successful game cycle, and cleared once the rating
	/// panel opens, so at most one rating prompt follows each of those.
	/// </summary>
	private bool _canOpenRateDialog;

	/// <summary>
	/// Written by the CheckFacebookUserExist response and read only after the information screen
	/// has closed.
	/// </summary>
	private bool _userHaveAnAccount;

	/// <summary>
	/// Written by ConvertedToPlatform and read only after all child windows have closed.
	/// </summary>
	private bool _successfullyConverted;

	void Awake()
	{
		_socialControl = LT.SocialControl;
		_mainMenuController = LT.MainMenuController;
	}

	void OnEnable()
	{
		_canOpenRateDialog = true;

		LT.Game.ConvertedToPlatform += ConvertedToPlatform;

		LT.GameController.GameCycleEnded += GameController_GameCycleEnded;
		LT.MainWindowChanged += MainWindowHasChanged;

		// Each click handler below also compares the sender with its own button and ignores any
		// other object.
		UIEventListener.Get(ConvertFacebookAlreadyHaveAccount.ButtonContinueCurrentAccount.gameObject).onClick += ContinueWithCurrentAccountClicked;
		UIEventListener.Get(ConvertFacebookAlreadyHaveAccount.ButtonContinueWithOldAccount.gameObject).onClick += ContinueWithOldAccountClicked;
		UIEventListener.Get(ConvertFacebookAlreadyHaveAccount.ButtonContinueWithoutAnyChanges.gameObject).onClick += ContinueWithoutAnyChangesClicked;

		UIEventListener.Get(ShowCommonBannersController.ButtonConvertAccountClicked.gameObject).onClick += ButtonConvertAccountClickedEvent;
		UIEventListener.Get(ShowCommonBannersController.ButtonCancelClicked.gameObject).onClick += ButtonCancelClickedEvent;
	}

	void OnDisable()
	{
		LT.Game.ConvertedToPlatform -= ConvertedToPlatform;
		LT.MainWindowChanged -= MainWindowHasChanged;
		LT.GameController.GameCycleEnded -= GameController_GameCycleEnded;

		UIEventListener.Get(ConvertFacebookAlreadyHaveAccount.ButtonContinueCurrentAccount.gameObject).onClick -= ContinueWithCurrentAccountClicked;
		UIEventListener.Get(ConvertFacebookAlreadyHaveAccount.ButtonContinueWithOldAccount.gameObject).onClick -= ContinueWithOldAccountClicked;
		UIEventListener.Get(ConvertFacebookAlreadyHaveAccount.ButtonContinueWithoutAnyChanges.gameObject).onClick -= ContinueWithoutAnyChangesClicked;

		UIEventListener.Get(ShowCommonBannersController.ButtonConvertAccountClicked.gameObject).onClick -= ButtonConvertAccountClickedEvent;
		UIEventListener.Get(ShowCommonBannersController.ButtonCancelClicked.gameObject).onClick -= ButtonCancelClickedEvent;
	}

	private void ContinueWithCurrentAccountClicked(GameObject go)
	{
		if (go != ConvertFacebookAlreadyHaveAccount.ButtonContinueCurrentAccount.gameObject) return;

		// The next window is opened from the close callback, so it appears only after this window
		// has finished closing.
		WindowController.Instance.CloseChildWindow(WindowIdentifiers.ConvertAccountAndShowBanners, VisibleResourceBars.Automatic, () =>
		{
			LT.OpenFacebookRequiredInformationsWindow(LT.CheckFacebookEmail(false));
		});
	}

	private void ContinueWithOldAccountClicked(GameObject go)
	{
		if (go != ConvertFacebookAlreadyHaveAccount.ButtonContinueWithOldAccount.gameObject) return;

		// Subscribed before the close so that, once any window opens while an Authorization-tagged
		// window is open, Facebook connect starts; the handler then detaches itself.
		WindowController.WindowOpened += ConvertAccount_AuthWindowOpened;
		WindowController.Instance.CloseChildWindow(WindowIdentifiers.ConvertAccountAndShowBanners, VisibleResourceBars.Automatic, () =>
		{
			LT.StartLogOutOperations();
		});
	}

	private void ContinueWithoutAnyChangesClicked(GameObject go)
	{
		if (go != ConvertFacebookAlreadyHaveAccount.ButtonContinueWithoutAnyChanges.gameObject) return;

		// Choosing to change nothing drops the stored access token and the social login before the
		// window closes.
		if (PlayerPrefs.HasKey("accesstoken.json"))
		{
			PlayerPrefs.DeleteKey("accesstoken.json");
		}

		if (_socialControl.IsLoggedIn)
		{
			_socialControl.LogOut();
		}

		WindowController.Instance.CloseChildWindow(WindowIdentifiers.ConvertAccountAndShowBanners, VisibleResourceBars.Automatic, null);

		// Both checks read CurrentWindow after the close has been requested; on the main menu the
		// avatar is redrawn from the highest-leveled hero with an empty first argument.
		if (LT.CurrentWindow == LegendaryTeamWindows.MainMenu)
		{
			var heroType = LT.CommonUIController.PlayerController.FindHighestLeveledHero(false);
			LT.CommonUIController.AvatarController.PlaceAvatar(string.Empty, LT.MainMenuController.ProfileInformationsWindow.FBProfileTexture, heroType, LT.MainMenuController.ProfileInformationsWindow.CharacterProfileTexture);
		}
		if (LT.CurrentWindow == LegendaryTeamWindows.Game)
		{
			// Inside a game the friends list opens after the next fixed update, the victory screen
			// is rebuilt, the item flag is restored after 0.04 s if it was set, and the dummy
			// friends list refreshes after 1 s.
			LT.DoAfterFixedUpdate(() =>
			{
				WindowController.Instance.OpenChildWindow(WindowIdentifiers.FriendsList, true, false, VisibleResourceBars.Automatic, null);
			});

			LT.GameController.VictoryScreenScript.InitializeVictoryScreen(false);

			if (LT.GameController.IsSellOrEquippedItem) LT.DoAfterGivenTime(0.04f, () => LT.GameController.VictoryScreenScript.IsSellOrEquipedItem = true);
			LT.DoAfterGivenTime(1f, () =>
			{
				LT.GameController.VictoryScreenScript.FacebookDummyFriendsListRefreshOperations();
			});
		}
	}

	private void ButtonConvertAccountClickedEvent(GameObject go)
	{
		if (go != ShowCommonBannersController.ButtonConvertAccountClicked.gameObject) return;

		// Subscribed before the close so ConvertOperations runs only after the common banners
		// window has fully closed.
		WindowController.WindowClosed += ConvertAccount_WindowClosed;
		WindowController.Instance.CloseChildWindow(WindowIdentifiers.ConvertAccountAndShowBannersCommonBanners, VisibleResourceBars.Automatic, null);
	}

	private void ButtonCancelClickedEvent(GameObject go)
	{
		if (go != ShowCommonBannersController.ButtonCancelClicked.gameObject) return;

		// This overload takes no window identifier.
		WindowController.Instance.CloseChildWindow(VisibleResourceBars.Automatic, null);
	}

	private void ConvertAccount_WindowClosed(WindowData windowData)
	{
		// Closes of other windows are ignored and leave the handler attached until the banners
		// window closes.
		if (windowData.WindowIdentifier != WindowIdentifiers.ConvertAccountAndShowBannersCommonBanners) return;

		WindowController.WindowClosed -= ConvertAccount_WindowClosed;
		ConvertOperations();
	}

	private void ConvertAccount_AuthWindowOpened(WindowData windowData)
	{
		// Tests whether any Authorization-tagged window is open rather than looking at the window
		// passed in.
		if (!WindowController.Instance.IsWindowOpenedByType(WindowTags.Authorization)) return;

		WindowController.WindowOpened -= ConvertAccount_AuthWindowOpened;
		LT.AuthorizationMenuController.ConnectWithFacebook();
	}

	/// <summary>
	/// Does nothing when the platform is already Facebook. Otherwise it shows a loading screen and
	/// attaches the login handler before logging in, or before fetching profile data when already
	/// logged in.
	/// </summary>
	public void ConvertOperations()
	{
		if (LT.PlatformType != PlatformTypes.Facebook)
		{
			if (_socialControl == null) _socialControl = LT.SocialControl;

			LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Loading, string.Empty, 0, 0, "InformationScreen_", true);

			_socialControl.PanFB.LoggedInCompleted += PanFB_LoggedInCompleted;

			if (!_socialControl.IsLoggedIn)
			{
				_socialControl.PanFB.LogIn();
			}
			else
			{
				_socialControl.PanFB.GetInformationsAfterLogin();
			}
		}
	}

	private void PanFB_LoggedInCompleted(bool isSuccessfull)
	{
		// Detached first, so each attempt handles one completion only.
		_socialControl.PanFB.LoggedInCompleted -= PanFB_LoggedInCompleted;

		if (!isSuccessfull)
		{
			// A failed login just closes the loading screen; no conversion request is sent.
			LT.InformationScreenController.CloseInformationScreen(true);
		}
		else
		{
			// A guest account is converted directly on the game server, while an iOS account first
			// asks the master server whether this Facebook user is already registered.
			if (LT.PlatformType == PlatformTypes.Guest)
			{
				PhotonGameClient.Instance.PostConvertAccountToPlatformRequest(_socialControl.AccessToken.TokenString, _socialControl.FacebookUserID);
			}
			else if (LT.PlatformType == PlatformTypes.Ios)
			{
				PhotonMasterClient.OperationResponseReceived += CheckFacebookUserExistResponse;
				PhotonMasterClient.Instance.SendOperationRequest(OperationCode.CheckFacebookUserExist, new Dictionary<byte, object>
					{
                        { (byte)ParameterCode.AccessToken, _socialControl.AccessToken.TokenString }
					});
			}
		}
	}

	private void CheckFacebookUserExistResponse(OperationCode operationCode, ExitGames.Client.Photon.OperationResponse operationResponse, bool isSuccess)
	{
		if (operationCode != OperationCode.CheckFacebookUserExist) return;

		Debug.LogWarning("CheckFacebookUserExistResponse returned with error code -> " + (ErrorCode)operationResponse.ReturnCode);

		PhotonMasterClient.OperationResponseReceived -= CheckFacebookUserExistResponse;

		// Only the FacebookUserAlreadyRegistered code counts as an existing account; any other
		// code, including success, is treated as no account.
		_userHaveAnAccount = operationResponse.ReturnCode == (short)ErrorCode.FacebookUserAlreadyRegistered;

		// The choice is deferred until the information screen has closed.
		WindowController.WindowClosed += ConvertAccountAlreadyConnected_WindowClosed;
		WindowController.Instance.CloseChildWindow(WindowIdentifiers.InformationScreenCommon, VisibleResourceBars.Automatic, null);
	}

	private void ConvertAccountAlreadyConnected_WindowClosed(WindowData windowData)
	{
		if (windowData.WindowIdentifier != WindowIdentifiers.InformationScreenCommon) return;

		WindowController.WindowClosed -= ConvertAccountAlreadyConnected_WindowClosed;

		if (_userHaveAnAccount)
		{
			// An existing account reopens the choice panel with no resource bars; otherwise the
			// required-information window collects name and email, presumably ending in
			// ConvertToFacebook.
			WindowController.Instance.OpenChildWindow(WindowIdentifiers.ConvertAccountAndShowBanners, true, false, VisibleResourceBars.None, null);
		}
		else
		{
			LT.OpenFacebookRequiredInformationsWindow(LT.CheckFacebookEmail(false));
		}
	}

	/// <summary>
	/// Stores the entered name and email, closes the current child window and, in its callback,
	/// sends the conversion with the Ios target type.
	/// </summary>
	public void ConvertToFacebook(string userName, string email)
	{
		GuestUserName = userName;
		GuestEmail = email;
		WindowController.Instance.CloseChildWindow(VisibleResourceBars.Automatic, () =>
		{
			SendConvertFromGuestToFacebookRequestToServer(PlatformTypes.Ios);
		});
	}

	private void SendConvertFromGuestToFacebookRequestToServer(PlatformTypes tagetPlatformType)
	{
		// The loading screen stays up until a later step replaces or closes it.
		LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Loading, string.Empty, 0, 0, "InformationScreen_", true);

		// Attached before sending so the response cannot be missed; the handler detaches on the
		// matching operation code.
		PhotonGameClient.OperationResponseReceived += ConvertFromGuestToFacebookResponse;
		PhotonGameClient.Instance.SendOperationRequest(OperationCode.ConvertFromGuestToFacebook, new Dictionary<byte, object>
			{
				{ (byte)ParameterCode.Email, GuestEmail },
				{ (byte)ParameterCode.UserName, GuestUserName.ToLowerInvariant() },
				{ (byte)ParameterCode.AccessToken, LT.SocialControl.AccessToken.TokenString },
				{ (byte)ParameterCode.FacebookIdentifier, LT.SocialControl.FacebookUserID },
				{ (byte)ParameterCode.PlatformType, tagetPlatformType }
			});
	}

	/// <summary>
	/// Success only logs here. Among failures only PlayerAlreadyInGuild gets a message: its
	/// serialized guild info is read from the response and the guild name is put into the notice.
	/// </summary>
	private void ConvertFromGuestToFacebookResponse(OperationCode operationCode, ExitGames.Client.Photon.OperationResponse operationResponse, bool isSuccess)
	{
		if (operationCode != OperationCode.ConvertFromGuestToFacebook) return;

		Debug.LogWarning("ConvertFromGuestToFacebookResponse returned with error code -> " + (ErrorCode)operationResponse.ReturnCode);

		PhotonGameClient.OperationResponseReceived -= ConvertFromGuestToFacebookResponse;

		if (isSuccess)
		{
			Debug.Log("Converting To Facebook");
		}
		else
		{
			if (operationResponse.ReturnCode == (short)ErrorCode.PlayerAlreadyInGuild)
			{
				var playerUserGuildData = (byte[])operationResponse.Parameters[(byte)ParameterCode.UserGuildInfo];

				var playerUserGuildInfoStream = new ByteStream(playerUserGuildData);
				var playerGuildInfo = new UserGuildInfo(playerUserGuildInfoStream);

				LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, string.Format(Loc.InformationScreen_ConvertFacebookUserAlreadyInGuild, playerGuildInfo.GuildName));
			}
		}
	}

	/// <summary>
	/// Records the result and, on success, adopts the guest name. It then closes every child window
	/// so the follow-up runs in ConvertAccount_AllWindowsClosed on a clean window stack.
	/// </summary>
	private void ConvertedToPlatform(bool isSuccessful)
	{
		_successfullyConverted = isSuccessful;

		if (isSuccessful)
		{
			LT.UserData.Name = GuestUserName;
		}
		WindowController.AllWindowsClosed += ConvertAccount_AllWindowsClosed;
		WindowController.Instance.CloseAllChildWindows(VisibleResourceBars.Current);
	}

	private void ConvertAccount_AllWindowsClosed()
	{
		WindowController.AllWindowsClosed -= ConvertAccount_AllWindowsClosed;

		// The energy add button is re-enabled whatever the result.
		LT.CommonUIController.ButtonEnergyAddMore.EnableAddEnergyButton();

		if (_successfullyConverted)
		{
			// On success each main window is refreshed its own way; the gift fetch, success notice
			// and settings label rebuild after the switch run for any window.
			switch (LT.CurrentWindow)
			{
				case LegendaryTeamWindows.MainMenu:
					LT.MainMenuController.ProfileInformationsWindow.ArrangeProfileInformations();
					// The profile name label is rewritten after a 0.5 s delay.
					LT.DoAfterGivenTime(0.5f, () =>
					{
						LT.MainMenuController.ProfileInformationsWindow.ProfileNameOnProfileButton.text = LT.UserData.Name;
					});
					break;
				case LegendaryTeamWindows.Map:
					WindowController.Instance.SetVisibleResourceBars(VisibleResourceBars.EnergyRank);
					break;
				case LegendaryTeamWindows.Game:
					WindowController.Instance.OpenChildWindow(WindowIdentifiers.FriendsList, true, false, VisibleResourceBars.Automatic, null);

					if (LT.GameController.IsSellOrEquippedItem) LT.DoAfterGivenTime(0.04f, () => LT.GameController.VictoryScreenScript.IsSellOrEquipedItem = true);
					LT.GameController.VictoryScreenScript.InitializeVictoryScreen(false);

					LegendaryTeam.Instance.DoAfterGivenTime(1f, () =>
					{
						LegendaryTeam.Instance.GameController.VictoryScreenScript.FacebookFriendsListRefreshOperations(true);
					});
					break;
			}
			LT.CommonUIController.GiftController.GetFacebookGifts();
			LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, Loc.InformationScreen_ConvertToPlatformSuccess);
			_mainMenuController.SettingsWindow.InstantiateLabels();
		}
		else if (LT.Game.LatestError == ErrorCode.FacebookUserEmailAlreadyRegistered.ToString())
		{
			// OK opens the old-account form; Cancel resends the conversion with PlatformTypes.Null
			// as the target.
			LT.InformationScreenController.ConfirmationAnswerSelected += InformationScreenController_ConfirmationAnswerSelected;
			LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Confirmation, Loc.InformationScreen_UserFacebookEmailAlreadyRegistered, 0, 0, string.Empty, false, Loc.InformationScreen_OK, Loc.InformationScreen_CANCEL);
		}
		else if (LT.Game.LatestError == ErrorCode.FacebookUserAlreadyRegistered.ToString())
		{
            // The Facebook user already has an account, so the three-way choice panel reopens.
            WindowController.Instance.OpenChildWindow(WindowIdentifiers.ConvertAccountAndShowBanners, true, false, VisibleResourceBars.None, null);
		}
		else if (LT.Game.LatestError == ErrorCode.PlayerAlreadyExists.ToString() || LT.Game.LatestError == ErrorCode.UsernameExists.ToString())
		{
			// A taken username shows a notice; once that notice closes, the connect-again window
			// opens.
			WindowController.WindowClosed += UserNameAlreadyExist_InfoScreenClosed;

			LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, Loc.InformationScreen_InvalidUserName);
		}
		else
		{
			// Any other error is shown through its localized text, keyed by the error string, and
			// the social login is dropped.
			LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, Loc.Get(LT.Game.LatestError), 0, 0, "InformationScreen_");
			_socialControl.LogOut();
			_mainMenuController.SettingsWindow.InstantiateLabels();
		}
	}

	private void UserNameAlreadyExist_InfoScreenClosed(WindowData windowData)
	{
		if (windowData.WindowIdentifier != WindowIdentifiers.InformationScreenCommon) return;
		WindowController.WindowClosed -= UserNameAlreadyExist_InfoScreenClosed;

		// The window is opened after the next fixed update rather than inside the close event.
		LT.DoAfterFixedUpdate(() => WindowController.Instance.OpenChildWindow(WindowIdentifiers.CommonConnectWithFacebookAgain, false, true, VisibleResourceBars.None, null));
	}

	private void InformationScreenController_ConfirmationAnswerSelected(bool isConfirmed)
	{
		LT.InformationScreenController.ConfirmationAnswerSelected -= InformationScreenController_ConfirmationAnswerSelected;

		if (isConfirmed)
		{
			WindowController.Instance.OpenChildWindow(WindowIdentifiers.CommonFilloutOldAccountInformations, false, true, VisibleResourceBars.Current, null);
		}
		else
		{
			SendConvertFromGuestToFacebookRequestToServer(PlatformTypes.Null);
		}
	}

	private void GameController_GameCycleEnded(bool isSuccessful)
	{
		if (isSuccessful) _canOpenRateDialog = true;
	}

	private void MainWindowHasChanged(LegendaryTeamWindows currentWindow)
	{
		// The rating panel needs all four: the main menu is now current, the tutorial has reached
		// the hero selection information step, a ConvertAccountAndShowBanners window is open, and
		// a prompt is still allowed.
		if (currentWindow == LegendaryTeamWindows.MainMenu && LT.CurrentTutorialStep >= TutorialSteps.HeroSelectionInformationsShown && WindowController.Instance.IsWindowOpenedByType(WindowTags.ConvertAccountAndShowBanners) && _canOpenRateDialog)
		{
			PanRating.Instance.RatingClosed += Instance_RatingClosed;
			PanRating.Instance.InitializePanRating();

			_canOpenRateDialog = false;
		}
	}

	/// <summary>
	/// Exists only to detach itself after the rating panel closes.
	/// </summary>
	private void Instance_RatingClosed()
	{
		PanRating.Instance.RatingClosed -= Instance_RatingClosed;
	}

	/// <summary>
	/// Resets the guest fields to empty strings rather than null.
	/// </summary>
	public void LogOut()
	{
		GuestEmail = string.Empty;
		GuestUserName = string.Empty;
	}
}
