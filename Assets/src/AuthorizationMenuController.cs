/*
 * Drives the login and registration requests started from the authorization windows, and turns the
 * asynchronous answers from LT.Game and the Facebook layer into window changes and a final call to
 * LT.AuthenticationCompleted or LT.RegistrationCompleted. Each public entry point returns at once
 * while _isInTransaction is set; otherwise it raises the flag, shows a loading screen, subscribes
 * a one-shot completion handler and issues the request. The LT.Game completion handlers
 * unsubscribe themselves, clear the flag and keep the outcome in _isSuccessfull and _loginId, so
 * that parameterless window-closed callbacks can forward it. WindowController events decide when
 * connection failures are watched and when the registration menu reopens after a back press.
 */
using Assets.Scripts.GUI.Window;
using LegendaryLibrary.Photon.Operations;
using LegendaryLibrary.Models.General;
using UnityEngine;

/// <summary>
/// Authorization Menu Controller
/// </summary>
public class AuthorizationMenuController : MonoBehaviour
{

    #region Properties

    private LegendaryTeam _lt;
    public GameObject RegisterWithFacebookMenu;
    public GameObject RegisterWithFacebookWithEmailMenu;
    public GameObject RegistrationMenu;

    /// <summary>
    /// LegendaryTeam
    /// </summary>
    public LegendaryTeam LT
    {
        // Lazily caches LegendaryTeam.Instance on first read if nothing was assigned, so code
        // running before Awake still reaches the shared instance; the public setter lets another
        // object replace it.
        private get
        {
            return _lt ?? (_lt = LegendaryTeam.Instance);
        }
        set
        {
            _lt = value;
        }
    }

    #endregion

    #region Privates

    /// <summary>
    /// Copy of LT.ForcedWindow, taken each time an authorization window opens.
    /// </summary>
    private LegendaryTeamWindows _oldForcedState;
    /// <summary>
    /// Outcome of the last authentication or registration answer, kept so that the window-closed
    /// callbacks, which receive no arguments, can pass it on.
    /// </summary>
    private bool _isSuccessfull;
    private string _loginId;

    #endregion
    /// <summary>
    /// Set while a request is pending. Every public entry point checks it, so a second tap cannot
    /// send a parallel request or subscribe the same completion handler twice, and
    /// PhotonMasterClient_ConnectionFailed only reacts while it is set.
    /// </summary>
    private bool _isInTransaction;

    #region Methods

    /// <summary>
    /// Awake
    /// </summary>
    private void Awake()
    {
        // Registers this component on the shared LegendaryTeam, so button scripts reach it through
        // LegendaryTeam.Instance.AuthorizationMenuController.
        LT = LegendaryTeam.Instance;
        LT.AuthorizationMenuController = this;
        // These WindowController events are static and fire for every window, so each handler
        // below filters on the authorization tag or the window identifier itself.
        WindowController.WindowOpening += Authorization_WindowOpening;
        WindowController.WindowClosing += Authorization_WindowClosing;
        WindowController.CloseButtonClicked += AuthorizationController_CloseButtonClicked;
    }

    /// <summary>
    /// When the window opens.
    /// </summary>
    /// <param name="window">Sender</param>
    private void Authorization_WindowOpening(WindowData window)
    {
        // Only acts while an Authorization-tagged window is open, because WindowOpening is raised
        // for all windows.
        if (!WindowController.Instance.IsWindowOpenedByType(WindowTags.Authorization))
            return;
        // Connection failures are watched only while the authorization windows are in use;
        // Authorization_WindowClosing removes this handler again.
        PhotonMasterClient.ConnectionFailed += PhotonMasterClient_ConnectionFailed;
        _oldForcedState = LT.ForcedWindow;
        if (LT.UserData == null)
            LT.ResetHeroes();
    }

    /// <summary>
    /// When the window closes.
    /// </summary>
    /// <param name="window">Sender</param>
    private void Authorization_WindowClosing(WindowData window)
    {
        // Same tag filter as on opening, so the ConnectionFailed subscription is only removed for
        // authorization windows.
        if (!WindowController.Instance.IsWindowOpenedByType(WindowTags.Authorization))
            return;
        PhotonMasterClient.ConnectionFailed -= PhotonMasterClient_ConnectionFailed;
    }

    /// <summary>
    /// Invoked when user press on back button in right top corner
    /// </summary>
    private void AuthorizationController_CloseButtonClicked()
    {
        // Defers the decision until a window has finished closing: one WindowClosed handler is
        // attached per click, and it removes itself on its first call.
        WindowController.WindowClosed += AuthorizationOpenBackWindow_WindowClosed;
    }

    /// <summary>
    /// Close button clicked
    /// </summary>
    /// <param name="window">Window which was closed</param>
    private void AuthorizationOpenBackWindow_WindowClosed(WindowData window)
    {
        // Unsubscribes before any check, so the handler runs for exactly one WindowClosed event,
        // even when the closed window is unrelated and it returns early.
        WindowController.WindowClosed -= AuthorizationOpenBackWindow_WindowClosed;
        // Continues when an authorization window is still open or the closed window is one of the
        // two Facebook registration windows; otherwise the back press needs no follow-up.
        if (!WindowController.Instance.IsWindowOpenedByType(WindowTags.Authorization) &&
            window.WindowIdentifier != WindowIdentifiers.AuthorizationMenuRegisterWithFacebook &&
            window.WindowIdentifier != WindowIdentifiers.AuthorizationMenuRegisterWithFacebookWithEmail) return;

        WindowController.WindowClosed -= AuthorizationOpenBackWindow_WindowClosed;

        // Reopens the registration menu when there is still no user data and the menu is not
        // already showing, so backing out of a Facebook registration window returns to it.
        if (!WindowController.Instance.IsWindowOpened(WindowIdentifiers.AuthorizationMenuRegisterationMenu) && LT.UserData == null)
            WindowController.Instance.OpenChildWindow(WindowIdentifiers.AuthorizationMenuRegisterationMenu, true, false,
                                                      VisibleResourceBars.None, null);
    }


    private void PhotonMasterClient_ConnectionFailed()
    {
        // A connection failure outside a pending request is ignored.
        if (!_isInTransaction) return;
        LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, Loc.InformationScreen_InternalServerError, 0, 0, string.Empty, true, string.Empty, string.Empty, InformationScreenButtons.None);
        // Drops both completion handlers so a later answer cannot run them after the error was
        // shown, then frees the flag for a new attempt.
        LT.Game.RegistrationCompleted -= RegistrationCompleted;
        LT.Game.AuthenticationCompleted -= AuthenticationCompleted;
        _isInTransaction = false;
    }

    #region Login

    /// <summary>
    /// Login with username and password
    /// </summary>
    public void Login(string username, string password)
    {
        // Same sequence as the other entry points: refuse while busy, raise the flag, show the
        // loading screen, record the platform, and subscribe the handler before sending so that
        // even an immediate answer is caught.
        if (_isInTransaction) return;
        _isInTransaction = true;
        LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Loading, string.Empty, 0, 0, "InformationScreen_", true, string.Empty, string.Empty, InformationScreenButtons.None);
        LT.PlatformType = PlatformTypes.Pc;
        LT.Game.AuthenticationCompleted += AuthenticationCompleted;
        LT.Game.LoginUsingUsernamePassword(username, password);
    }

    public void LoginGuest()
    {
        if (_isInTransaction) return;
        _isInTransaction = true;
        LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Loading, string.Empty, 0, 0, "InformationScreen_", true, string.Empty, string.Empty, InformationScreenButtons.None);
        LT.PlatformType = PlatformTypes.Guest;
        LT.Game.AuthenticationCompleted += AuthenticationCompleted;
        // The version argument joins the two version numbers with an underscore; for example
        // MajorVersion 1 and MinorVersion 4 give "1_4".
        LT.Game.LoginAsGuest("legendaryTeam", string.Format("{0}_{1}", LT.MajorVersion, LT.MinorVersion), LT.PlatformType);
    }

    /// <summary>
    /// Login with facebook
    /// </summary>
    public void ConnectFacebook()
    {
        // Only the Facebook sign-in happens here; the game-server login follows in
        // OnFacebookAuthCompleted once Facebook reports back.
        if (_isInTransaction) return;
        _isInTransaction = true;
        LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Loading, string.Empty, 0, 0, "InformationScreen_", true, string.Empty, string.Empty, InformationScreenButtons.None);
        LT.SocialControl.PanFB.LoggedInCompleted += OnFacebookAuthCompleted;
        LT.SocialControl.PanFB.LogIn();
    }

    /// <summary>
    /// OnLoginCompleted
    /// </summary>
    /// <param name="isSuccessfull">is Login Successful</param>
    private void OnFacebookAuthCompleted(bool isSuccessfull)
    {
        // The flag is cleared here, before LoginUsingFacebook, so the entry points accept new
        // calls while the server login is pending.
        _isInTransaction = false;
        LT.SocialControl.PanFB.LoggedInCompleted -= OnFacebookAuthCompleted;
        if (isSuccessfull)
        {
            // Second step: hands the Facebook access token to the game server and closes the
            // current child window; AuthenticationCompleted finishes the flow.
            LT.Game.AuthenticationCompleted += AuthenticationCompleted;
            LT.Game.LoginUsingFacebook(LT.SocialControl.AccessToken.TokenString);

            WindowController.Instance.CloseChildWindow(VisibleResourceBars.Automatic, null);
        }
        else
        {
            LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Error, Loc.Settings_Facebook_NotConnected, 0, 0, "InformationScreen_", true, string.Empty, string.Empty, InformationScreenButtons.None);
        }
    }

    public void RegisterFacebook()
    {
        if (_isInTransaction) return;
        _isInTransaction = true;
        LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Loading, string.Empty, 0, 0, "InformationScreen_", true, string.Empty, string.Empty, InformationScreenButtons.None);
        LT.SocialControl.PanFB.LoggedInCompleted += OnFacebookRegisterCompleted;
        // An existing Facebook session skips LogIn and only fetches the profile information;
        // either path ends in OnFacebookRegisterCompleted.
        if (!LT.SocialControl.IsLoggedIn)
            LT.SocialControl.PanFB.LogIn();
        else
            LT.SocialControl.PanFB.GetInformationsAfterLogin();
    }

    private void OnFacebookRegisterCompleted(bool isSuccessfull)
    {
        // Acts only on failure, clearing the flag and showing an error; on success this method
        // only unsubscribes, and the flag stays set.
        LT.SocialControl.PanFB.LoggedInCompleted -= OnFacebookRegisterCompleted;
        if (!isSuccessfull)
        {
            Debug.LogError("Failed");
            _isInTransaction = false;
            LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Error, Loc.Settings_Facebook_NotConnected, 0, 0, "InformationScreen_", true, string.Empty, string.Empty, InformationScreenButtons.None);
        }
    }

    private void FacebookManager_RequestResponse(string obj)
    {
        Debug.LogError(obj);
    }


    /// <summary>
    /// LoginCompleted
    /// </summary>
    /// <param name="isSuccessful">is Successful</param>
    /// <param name="loginId">LoginId</param>
    private void AuthenticationCompleted(bool isSuccessful, string loginId)
    {
        // One-shot: unsubscribes first, so a later authentication started by another entry point
        // does not call it twice.
        LT.Game.AuthenticationCompleted -= AuthenticationCompleted;
        _isInTransaction = false;
        // Stored in fields because LoginCompleted_WindowClosed is a parameterless callback that
        // reads them back.
        _isSuccessfull = isSuccessful;
        _loginId = loginId;

        // With an authorization window open, the child window is closed first and the result is
        // forwarded from its close callback; otherwise the loading screen is closed and the result
        // is forwarded at once.
        if (WindowController.Instance.IsWindowOpenedByType(WindowTags.Authorization))
            WindowController.Instance.CloseChildWindow(VisibleResourceBars.Automatic, LoginCompleted_WindowClosed);
        else
        {
            LT.InformationScreenController.CloseInformationScreen(true);
            LT.AuthenticationCompleted(_isSuccessfull, _loginId);
        }
    }

    /// <summary>
    /// LoginCompleted window closed
    /// </summary>
    private void LoginCompleted_WindowClosed()
    {
        // Runs after the authorization child window has closed, and uses the same order as the
        // direct path in AuthenticationCompleted: close the information screen, then report.
        LT.InformationScreenController.CloseInformationScreen(true);
        LT.AuthenticationCompleted(_isSuccessfull, _loginId);
    }

    #endregion

    #region Register

    /// <summary>
    /// Register with user name password email
    /// </summary>
    /// <param name="username">Username</param>
    /// <param name="password">Password</param>
    /// <param name="email">Email</param>
    public void Register(string username, string password, string email)
    {
        if (_isInTransaction) return;
        _isInTransaction = true;
        LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Loading, string.Empty, 0, 0, "InformationScreen_", true, string.Empty, string.Empty, InformationScreenButtons.None);
        LT.PlatformType = PlatformTypes.Pc;
        LT.Game.RegistrationCompleted += RegistrationCompleted;
        LT.Game.RegisterUsingUsernamePassword(username, password, email);
    }

    public void RegisterGuest()
    {
        if (_isInTransaction) return;
        _isInTransaction = true;
        LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Loading, string.Empty, 0, 0, "InformationScreen_", true, string.Empty, string.Empty, InformationScreenButtons.None);
        LT.PlatformType = PlatformTypes.Guest;
        LT.Game.RegistrationCompleted += RegistrationCompleted;
        LT.Game.RegisterGuestUser();
    }

    /// <summary>
    /// Register with user name and email by user facebook token
    /// </summary>
    /// <param name="username">Username</param>
    /// <param name="email">Email</param>
    public void RegisterWithFacebook(string username, string email)
    {
        if (_isInTransaction) return;
        _isInTransaction = true;
        LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Loading, string.Empty, 0, 0, "InformationScreen_", true, string.Empty, string.Empty, InformationScreenButtons.None);
        LT.PlatformType = PlatformTypes.Facebook;
        LT.Game.RegistrationCompleted += RegistrationCompleted;
        // Uses the access token left in LT.SocialControl by the earlier Facebook sign-in.
        LT.Game.RegisterUsingFacebook(username, email, LT.SocialControl.AccessToken.TokenString);
    }

    /// <summary>
    /// OnRegisterCompleted
    /// </summary>
    /// <param name="isSuccessful">is Successful</param>
    /// <param name="userId">User id</param>
    private void RegistrationCompleted(bool isSuccessful, string userId)
    {
        // One-shot like AuthenticationCompleted; the outcome is stored for the parameterless
        // callbacks.
        LT.Game.RegistrationCompleted -= RegistrationCompleted;
        _isInTransaction = false;
        _isSuccessfull = isSuccessful;
        _loginId = userId;


        if (isSuccessful)
        {
            // Success path: close the current child window, then
            // RegistrationCompleted_WindowClosed reports the result.
            WindowController.Instance.CloseChildWindow(VisibleResourceBars.Automatic, RegistrationCompleted_WindowClosed);
        }
        else
        {
            // LatestError holds an error name, so it is compared with ErrorCode members converted
            // to strings. The first three codes below each return without reporting the failure to
            // LT.
            if (LT.Game.LatestError == ErrorCode.UserFacebookEmailAlreadyExists.ToString())
            {
                // The email is already registered through Facebook: the answer to the
                // confirmation, shown once the child window has closed, decides the next step in
                // InformationScreenController_ConfirmationAnswerSelected.
                LT.InformationScreenController.ConfirmationAnswerSelected += InformationScreenController_ConfirmationAnswerSelected;
                WindowController.Instance.CloseChildWindow(VisibleResourceBars.Automatic,
                    () => LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Confirmation, Loc.InformationScreen_UserFacebookEmailAlreadyRegistered, 0, 0, string.Empty, false, Loc.InformationScreen_OK, Loc.InformationScreen_CANCEL, InformationScreenButtons.None));
                return;
            }
            else if (LT.Game.LatestError == ErrorCode.InvalidRegisterParameters.ToString() || LT.Game.LatestError == ErrorCode.InvalidUserName.ToString())
            {
                // The invalid-name message is deferred until after the next fixed update through
                // LT.DoAfterFixedUpdate, and no result is reported to LT.
                LT.DoAfterFixedUpdate(() => LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, Loc.InformationScreen_InvalidUserName, 0, 0, string.Empty, true, string.Empty, string.Empty, InformationScreenButtons.None));
                return;
            }
            else if (LT.Game.LatestError == ErrorCode.AccountIsNotAGuestAccount.ToString())
            {
                // For AccountIsNotAGuestAccount the flow falls back to LoginGuest; that call is
                // not refused because _isInTransaction was cleared above.
                LoginGuest();
                return;
            }
            else if (LT.PlatformType == PlatformTypes.Facebook)
            {
                // Other failures on the Facebook platform close the information screen before the
                // failure is reported; on other platforms it is left as it is.
                Debug.LogError("Failed in Register and close Information Screen");
                LT.InformationScreenController.CloseInformationScreen(true);
            }

            // Any failure not handled above, for example a generic error on PlatformTypes.Pc,
            // reaches LT.RegistrationCompleted with isSuccessful false.
            LT.RegistrationCompleted(_isSuccessfull, _loginId);
        }
    }

    private void RegistrationCompleted_WindowClosed()
    {
        // If an authorization window is still open after the first close, one more child window is
        // closed before reporting, so a success unwinds two window levels.
        if (WindowController.Instance.IsWindowOpenedByType(WindowTags.Authorization))
            WindowController.Instance.CloseChildWindow(VisibleResourceBars.Automatic, () => LT.RegistrationCompleted(_isSuccessfull, _loginId));
        else
            LT.RegistrationCompleted(_isSuccessfull, _loginId);
    }

    private void InformationScreenController_ConfirmationAnswerSelected(bool isConfirmed)
    {
        LT.InformationScreenController.ConfirmationAnswerSelected -= InformationScreenController_ConfirmationAnswerSelected;
        // OK reports the stored failure to LT; cancel reopens the registration menu.
        if (isConfirmed)
            LT.RegistrationCompleted(_isSuccessfull, _loginId);
        else
        {
            LT.Game.RegistrationCompleted -= RegistrationCompleted;
            WindowController.Instance.OpenChildWindow(WindowIdentifiers.AuthorizationMenuRegisterationMenu, true, false, VisibleResourceBars.None, null);
        }

    }
    #endregion
    public void ConnectWithFacebook()
    {
        // Alias that runs the same Facebook login as ConnectFacebook.
        ConnectFacebook();
    }
    #endregion
}
