using System.IO;
using System.Linq;
using Assets.Scripts.GUI.MainMenu;
using Assets.Scripts.GUI.Window;
using LegendaryLibrary;
using LegendaryLibrary.Models.Documents.User;
using LegendaryLibrary.Models.General;
using LegendaryServer;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class OnlineTests
{
    private static LegendaryTeam LT { get { return LegendaryTeam.Instance; } }

    /// <summary>The main menu's button that opens the settings window.</summary>
    private static void OpenSettings()
    {
        foreach (var button in LT.MainMenuController.GetComponentsInChildren<Button_MainMenu_OpenChildWindow>())
            if (button.TargetWindow == WindowIdentifiers.MainMenuGeneralSettings) Jobs.Tap(button);
        Assert.True(WindowController.Instance.IsWindowOpened(WindowIdentifiers.MainMenuGeneralSettings));
    }

    /// <summary>From the log-in window to the registration menu, and the guest's way on from there.</summary>
    private static void ContinueAsGuest()
    {
        Jobs.Tap<Button_AuthorizationMenu_OpenRegistrationMenu>();
        Jobs.Tap(Jobs.Find<RegistrationMenuController>().ButtonContinueAsGuest.transform);
        Assert.True(EngineHost.RunUntil(() => LT.IsUserDataEventListenedSuccessfully, 200));
    }

    [Fact]
    public void LogInByTheForm_ReachesTheMainMenu()
    {
        // With the heroes a new account has (the client's shipped party), as the main menu's account cache needs a hero.
        var user = Jobs.LogIn("aria", u =>
        {
            u.Heroes = Hero.DeserializeDictionary(new ByteStream(File.ReadAllBytes(Path.Combine(Program.AssetsFolder, "Resources", "Heroes.bytes")), true));
            u.Data.Gold = 123;
            u.Data.PvpData.League = Leagues.Silver;
        });
        Assert.Equal(user.Id, LT.LoginId);
        var rank = LT.CommonUIController.RankItem; // the user's league and rank, not tappable
        Assert.Equal(("25", "crystalSilver", true, false), (rank.RankLabel.text, rank.RankSprite.spriteName, rank.gameObject.activeInHierarchy, rank.GetComponent<Collider>().enabled));
        Assert.Equal(user.Id, LT.UserData.UserId);
        Assert.Equal(LegendaryTeamWindows.MainMenu, LT.CurrentWindow);
        // Each party hero (the shipped party: the gladiator, the paladin) tapped a few pixels off its body's centre (50 above its feet) plays its main-menu animation.
        foreach (var hero in LT.HeroesOnParty.Select(hero => LT.Characters[(int)hero.CharacterId]))
        {
            Jobs.Touch(Camera.main.WorldToScreenPoint(hero.transform.TransformPoint(new Vector3(0, 50))) + new Vector3(6, -8));
            Assert.Equal(hero is GladiatorBehaviour ? "Yell" : "ShieldBreak", hero.SpineAnimation.state.GetCurrent(1)?.Animation.Name);
        }

        // Started again as a new process on the same data folder (its server holding only the accounts it kept): the
        // device logs in with its saved log-in (saved once the main menu has shown for 2 s).
        EngineHost.Run(400);
        Assert.True(PlayerPrefs.HasKey("accesstoken.json"));
        ServerHost.Stop();
        Jobs.StartAgain();
        Assert.NotSame(user, ServerHost.Users.Find(user.Id));
        Assert.True(EngineHost.RunUntil(() => LT.IsUserDataEventListenedSuccessfully && LT.CurrentWindow == LegendaryTeamWindows.MainMenu, 600));
        Assert.False(WindowController.Instance.IsWindowOpened(WindowIdentifiers.AuthorizationMenuGuestWarning));
        Assert.Equal((user.Id, "aria", 123), (LT.UserData.UserId, LT.UserData.Name, LT.UserData.Gold));
        Assert.Equal(user.Heroes.Values.Where(hero => hero.IsOnParty).Select(hero => hero.CharacterId), LT.HeroesOnParty.Select(hero => hero.CharacterId).OrderBy(id => id));

        // Logged out: the log-in window shows no rank; the next user's log-in shows that user's own.
        OpenSettings();
        Jobs.Tap(LT.MainMenuController.SettingsWindow.ButtonLogOut);
        Assert.True(EngineHost.RunUntil(() => WindowController.Instance.IsWindowOpened(WindowIdentifiers.AuthorizationMenuGuestWarning), 200));
        Assert.False(LT.CommonUIController.RankItem.gameObject.activeInHierarchy);
        var ivo = ServerHost.Users.Create("ivo", PlatformTypes.StandAlone);
        (ivo.Password, ivo.Data.CurrentTutorialStep, ivo.Heroes, ivo.Data.PvpData.League, ivo.Data.PvpData.Rank) = ("secret1", (byte)TutorialSteps.Ended, ServerHost.Users.StartingParty(), Leagues.Gold, 7);
        Jobs.LogInByTheForm("ivo");
        rank = LT.CommonUIController.RankItem;
        Assert.Equal(("7", "crystalGold", true), (rank.RankLabel.text, rank.RankSprite.spriteName, rank.gameObject.activeInHierarchy));
    }

    [Fact]
    public void LogOutFromTheSettings_AndInAgain()
    {
        var user = Jobs.LogIn("aria");
        OpenSettings();
        Jobs.Tap(LT.MainMenuController.SettingsWindow.ButtonLogOut);
        Assert.True(EngineHost.RunUntil(() => WindowController.Instance.IsWindowOpened(WindowIdentifiers.AuthorizationMenuGuestWarning), 200));
        Assert.Null(LT.UserData);
        Assert.Null(user.GamePeer);

        // The user waits on the log-in window, which is all that is open, then logs in and out again.
        EngineHost.Run(1200);
        Assert.False(WindowController.Instance.IsWindowOpened(WindowIdentifiers.InformationScreen));
        Assert.False(WindowController.Instance.IsWindowOpened(WindowIdentifiers.MainMenuGeneralSettings));
        Jobs.LogInByTheForm("aria");
        Assert.Equal(user.Id, LT.UserData.UserId);
        OpenSettings();
        Jobs.Tap(LT.MainMenuController.SettingsWindow.ButtonLogOut);
        Assert.True(EngineHost.RunUntil(() => WindowController.Instance.IsWindowOpened(WindowIdentifiers.AuthorizationMenuGuestWarning), 200));
        Assert.Null(user.GamePeer);
    }

    /// <summary>A device whose saved log-in the server refuses (its session ended on the server): the log-in window.</summary>
    [Fact]
    public void ASavedLogInTheServerRefuses_GetsTheLogInWindow()
    {
        var user = Jobs.LogIn("aria", u => u.Heroes = LegendaryLibrary.Models.Documents.User.Hero.DeserializeDictionary(new LegendaryLibrary.ByteStream(System.IO.File.ReadAllBytes(System.IO.Path.Combine(Program.AssetsFolder, "Resources", "Heroes.bytes")), true)));
        EngineHost.Run(150); // the log-in is saved two seconds after the main menu opens
        Assert.True(PlayerPrefs.HasKey("accesstoken.json"));
        user.AccessToken = null;
        var lt = Jobs.StartAgain();
        Assert.True(WindowController.Instance.IsWindowOpened(WindowIdentifiers.AuthorizationMenuGuestWarning));
        Assert.Null(lt.UserData);
        Jobs.LogInByTheForm("aria");
        Assert.Equal(user.Id, lt.UserData.UserId);
    }

    [Fact]
    public void RegisterByEmail()
    {
        Jobs.Boot();
        Jobs.Tap<Button_AuthorizationMenu_OpenRegistrationMenu>();
        var form = Jobs.Find<Button_AuthorizationMenu_RegisterWithEmail>();
        form.InputUsername.value = "Bran_1";
        form.InputPassword.value = "secret1";
        form.InputEmail.value = "bran@example.org";
        Jobs.Tap(form);
        Assert.True(EngineHost.RunUntil(() => LT.IsUserDataEventListenedSuccessfully, 200));
        var user = ServerHost.Users.FindByName("bran_1");
        Assert.Equal(("bran@example.org", "secret1", PlatformTypes.StandAlone), (user.Email, user.Password, user.Data.PlatformType));
        Assert.Equal(user.Id, LT.UserData.UserId);

        // A registration or log-in reply taken (return code 0) but refused by its result ends the wait as a failure.
        var outcomes = new System.Collections.Generic.List<bool>();
        LT.Game.RegistrationCompleted += (isSuccessful, userId) => outcomes.Add(isSuccessful);
        LT.Game.AuthenticationCompleted += (isSuccessful, userId) => outcomes.Add(isSuccessful);
        var refused = new ExitGames.Client.Photon.OperationResponse { ReturnCode = 0, Parameters = new System.Collections.Generic.Dictionary<byte, object> { { (byte)LegendaryLibrary.Photon.Operations.LocalParameterCode.Result, 1 } } };
        ((OnlineMode)LT.Game).ProcessRegistrationResponse(refused);
        ((OnlineMode)LT.Game).ProcessAuthenticationResponse(refused);
        Assert.Equal(new[] { false, false }, outcomes);
    }

    /// <summary>A new device skips the tutorial, goes on as a guest, and makes the guest an account in the settings.</summary>
    [Fact]
    public void GuestConvertsToAnAccountInTheSettings()
    {
        Jobs.Boot(null);
        Assert.True(EngineHost.RunUntil(() => LT.TutorialController != null && LT.TutorialController.TutorialInstructions.gameObject.activeInHierarchy, 600));
        Jobs.Tap<Button_Tutorial_SkipTutorial>();
        Jobs.Tap(LT.InformationScreenController.ButtonLeft);
        ContinueAsGuest();
        Assert.Equal(PlatformTypes.Guest, ServerHost.Users.Find(LT.LoginId).Data.PlatformType);
        Assert.True(EngineHost.RunUntil(() => LT.MainMenuController.gameObject.activeInHierarchy && !LT.LoadingController.IsLoadingPanelOpened, 1000));
        EngineHost.Run(100);

        OpenSettings();
        var form = Jobs.Find<Button_Settings_ConvertToStandaloneEmail>();
        form.InputPassword.value = "ab..cd";
        form.InputEmail.value = "guest";
        Jobs.Tap(form);
        Assert.True(form.ErrorPassword.activeSelf && form.ErrorEmail.activeSelf);
        form.InputPassword.value = "secret1";
        form.InputEmail.value = "guest@example.org";
        Jobs.Tap(form);
        Assert.True(EngineHost.RunUntil(() => LT.PlatformType == PlatformTypes.StandAlone, 100));
        var user = ServerHost.Users.Find(LT.LoginId);
        Assert.Equal(("secret1", "guest@example.org", PlatformTypes.StandAlone), (user.Password, user.Email, user.Data.PlatformType));
    }

    /// <summary>A guest deletes the account in the settings: gone from the server, the log-in window back with the news.</summary>
    [Fact]
    public void GuestDeletesTheAccountInTheSettings()
    {
        Jobs.Boot();
        ContinueAsGuest();
        Assert.True(EngineHost.RunUntil(() => LT.MainMenuController.gameObject.activeInHierarchy && !LT.LoadingController.IsLoadingPanelOpened, 1000));
        EngineHost.Run(100);
        var id = LT.LoginId;
        Assert.Equal(PlatformTypes.Guest, ServerHost.Users.Find(id).Data.PlatformType);

        OpenSettings();
        Jobs.Tap(LT.MainMenuController.SettingsWindow.ButtonDeleteAccount);
        Assert.Equal(WindowIdentifiers.SettingsDeleteAccountGuest, WindowController.Instance.CurrentWindowIdentifier);
        Jobs.Tap<Button_MainMenu_DeleteGuestAccount>();
        Assert.True(EngineHost.RunUntil(() => WindowController.Instance.IsWindowOpened(WindowIdentifiers.AuthorizationMenuGuestWarning), 600));
        EngineHost.Run(100);
        Assert.Null(ServerHost.Users.Find(id));
        Assert.Null(LT.UserData);
        Assert.False(WindowController.Instance.IsWindowOpened(WindowIdentifiers.MainMenuGeneralSettings));
        Assert.Equal(InformationScreenTypes.Success, LT.InformationScreenController.CurrentScreen);
        Assert.Equal(Loc.Settings_Delete_Your_Account_Successful.ToUpper(CommonUIController.UserCultereInfo), LT.InformationScreenController.OneLineText.text);
    }

    /// <summary>
    /// The log-in window's Facebook button: refused with nobody on Facebook; a new Facebook user registers by the Facebook form,
    /// and, back by the button on the next start, asks two friends who play for energy from the gifts' friends' window.
    /// </summary>
    [Fact]
    public void NewFacebookUserRegistersByTheFacebookForm()
    {
        Jobs.Boot();
        Jobs.Tap<Button_AuthorizationMenu_ConnectWithFacebook>();
        Assert.Equal(InformationScreenTypes.Error, LT.InformationScreenController.CurrentScreen);
        Assert.Null(LT.UserData);

        foreach (var friend in new[] { "43", "44" })
            ServerHost.Users.Create("friend" + friend, PlatformTypes.Facebook).Data.PlatformUserID = "1000000000000" + friend;
        Facebook.Unity.FB.StandInGraph["me/friends"] = "{\"data\":[{\"id\":\"100000000000043\",\"name\":\"Ana\",\"picture\":{\"data\":{\"url\":\"\"}}},"
            + "{\"id\":\"100000000000044\",\"name\":\"Ben\",\"picture\":{\"data\":{\"url\":\"\"}}}]}";
        Facebook.Unity.FB.StandInGraph["me"] = "{\"id\":\"100000000000042\",\"name\":\"Finn\",\"first_name\":\"Finn\"}"; // a profile without the currency field
        Facebook.Unity.FB.StandInLogIn("100000000000042", "facebook-token", "email", "user_friends");
        Jobs.Tap<Button_AuthorizationMenu_ConnectWithFacebook>();
        Assert.True(EngineHost.RunUntil(() => WindowController.Instance.IsWindowOpened(WindowIdentifiers.AuthorizationMenuRegisterationMenu), 300));
        var form = Jobs.Find<Button_AuthorizationMenu_RegisterWithFacebookWithEmail>();
        form.InputUsername.value = "Finn_1";
        form.InputEmail.value = "finn@example.org";
        Jobs.Tap(form);
        Assert.True(EngineHost.RunUntil(() => LT.IsUserDataEventListenedSuccessfully, 300));
        var user = ServerHost.Users.FindByName("finn_1");
        Assert.Equal((PlatformTypes.Facebook, "facebook-token"), (user.Data.PlatformType, user.SocialAccessToken));
        Assert.Equal(user.Id, LT.UserData.UserId);

        // Played on past the tutorial, back by the Facebook button: the claim list's ask-for-gift opens the friends' window
        user.Data.CurrentTutorialStep = (byte)TutorialSteps.Ended;
        Jobs.StartAgain();
        Jobs.Tap<Button_AuthorizationMenu_ConnectWithFacebook>();
        Assert.True(EngineHost.RunUntil(() => LT.MainMenuController.gameObject.activeInHierarchy && !LT.LoadingController.IsLoadingPanelOpened, 2000));
        Jobs.Tap(Jobs.Find<Assets.Scripts.GUI.MainMenu.MainMenu_LeftSlideBox.Button_MainMenu_LeftSlideBoxOpen>(), 100);
        Jobs.Tap(LT.MainMenuLeftSlideBoxController.LeftSlideWindowTabController.TabObjects[3]);
        Jobs.Tap(Jobs.Find<ButtonFacebookAskForGift>(), 100);
        var gifts = LT.CommonUIController.GiftController;
        var rows = gifts.FacebookFriendScrollView.Items.Values.Where(row => row.gameObject.activeInHierarchy).ToList();
        Assert.Equal(2, rows.Count);
        // Ticked one by one, both; select-all then deselects them and selects them again; they are asked for energy
        for (var ticked = 1; ticked <= 2; ticked++)
        {
            Jobs.Tap(rows[ticked - 1].Toggle);
            Assert.Equal(string.Format(Loc.Left_Slide_Menu_SelectMultipleFriends, ticked), gifts.AskForGiftController.SelectedCountLabel.text);
        }
        Assert.True(gifts.IsAllSelected && gifts.AskForGiftController.SendButton.gameObject.activeSelf);
        Jobs.Tap<Button_CommonUI_SelectAllFacebook>();
        Assert.False(rows.Any(row => row.Toggle.value) || gifts.RequestFriendIds.Count > 0 || gifts.AskForGiftController.SendButton.gameObject.activeSelf);
        Jobs.Tap<Button_CommonUI_SelectAllFacebook>();
        Assert.Equal(new[] { "100000000000043", "100000000000044" }, gifts.RequestFriendIds.OrderBy(id => id));
        Jobs.Tap<Button_FacebookFriends_Request>(); // the Facebook dialog, which the stand-in answers cancelled
        Assert.False(WindowController.Instance.IsWindowOpened(WindowIdentifiers.InformationScreen));
    }

    // The registration menu, left by a log-in and opened again after the log-out: its continue-as-guest button hears its terms link once.
    [Fact]
    public void RegistrationMenuOpenedAgain_TheTermsLinkIsHeardOnce()
    {
        Jobs.LogIn("terms");
        Jobs.Tap(LT.transform.root.GetComponentsInChildren<Button_MainMenu_OpenChildWindow>().First(button => button.TargetWindow == WindowIdentifiers.MainMenuGeneralSettings));
        Jobs.Tap<SettingsMenu_Button_Logout>();
        Assert.True(EngineHost.RunUntil(() => WindowController.Instance.IsWindowOpened(WindowIdentifiers.AuthorizationMenuGuestWarning), 600));
        Jobs.Tap<Button_AuthorizationMenu_OpenRegistrationMenu>();
        var guest = Jobs.Find<Button_AuthorizationMenu_OpenContinueAsGuestWindow>();
        Assert.True(guest.gameObject.activeInHierarchy);
        Assert.Single(UIEventListener.Get(guest.LabelTermsAndConditions.gameObject).onClick.GetInvocationList(), handler => ReferenceEquals(handler.Target, guest));
    }

    [Fact]
    public void WrongPasswordAndEmptyFieldsAreRefused()
    {
        Jobs.Boot();
        Jobs.Tap<Button_AuthorizationMenu_OpenRegistrationMenu>();
        var register = Jobs.Find<Button_AuthorizationMenu_RegisterWithEmail>();
        Jobs.Tap(register);
        var guest = Jobs.Find<RegistrationMenuController>();
        guest.Toggle.value = false;
        Jobs.Tap(guest.ButtonContinueAsGuest.transform);
        Assert.True(register.ErrorUsername.activeSelf && register.ErrorPassword.activeSelf && register.ErrorEmail.activeSelf);
        Assert.True(guest.ErrorTermsAndConditionsTransform.gameObject.activeSelf);
        Assert.Empty(ServerHost.Users.ById);

        ServerHost.Users.Create("aria", PlatformTypes.StandAlone).Password = "secret1";
        var logIn = Jobs.Find<Button_AuthorizationMenu_Login>();
        logIn.InputUserName.value = "aria";
        logIn.InputPassword.value = "wrong1";
        Jobs.Tap(logIn, 200);
        Assert.Equal("AuthenticationFailed", LT.Game.LatestError);
        Assert.False(WindowController.Instance.IsWindowOpened(WindowIdentifiers.InformationScreen)); // before any tutorial step is known, no message
        Assert.Null(LT.UserData);
    }
}
