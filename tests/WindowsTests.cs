// The jobs of the windows, the map and the tutorial, from the start: settings and their windows, sound, localized text, feedback,
// the debug menu, the tutorial of a new device, and a stage taken from the map.
using System.IO;
using System.Linq;
using System.Reflection;
using Assets.Scripts.GUI.MainMenu;
using Assets.Scripts.GUI.Window;
using LegendaryLibrary;
using LegendaryLibrary.Models.Documents.User;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Models.General.MapData;
using LegendaryServer;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class WindowsTests
{
    // The main menu's (or a window's) button that opens the given child window.
    static Button_MainMenu_OpenChildWindow Opener(WindowIdentifiers target)
    {
        return LegendaryTeam.Instance.transform.root.GetComponentsInChildren<Button_MainMenu_OpenChildWindow>(true).First(button => button.TargetWindow == target);
    }

    static void Close() { Jobs.Tap(WindowController.Instance.CloseButtonTransform); }

    [Fact]
    public void WindowsOpenOnABackStackAndCloseToTheBarsBeneath()
    {
        Jobs.LogIn("stack");
        var windows = WindowController.Instance;
        Jobs.Tap(Opener(WindowIdentifiers.MainMenuGeneralSettings));
        Jobs.Tap(Opener(WindowIdentifiers.Controls));
        Assert.Equal(WindowIdentifiers.Controls, windows.CurrentWindowIdentifier);
        Assert.True(windows.ResourceBarEnergyTransform.gameObject.activeSelf);

        Close();
        Assert.Equal(WindowIdentifiers.MainMenuGeneralSettings, windows.CurrentWindowIdentifier);
        Assert.False(windows.GetWindowData(WindowIdentifiers.Controls).WindowTransform.gameObject.activeSelf);
        Assert.True(windows.ResourceBarCurrencyTransform.gameObject.activeSelf);
        Assert.False(windows.ResourceBarEnergyTransform.gameObject.activeSelf);

        Close();
        Assert.Equal(WindowIdentifiers.None, windows.CurrentWindowIdentifier);
        Assert.True(LegendaryTeam.Instance.MainMenuController.gameObject.activeInHierarchy);

        // The main menu's buttons are a little wider than its scroll: its arrows scroll it right and back.
        var scroll = LegendaryTeam.Instance.MainMenuController.MainMenuScrollView;
        var start = scroll.ScrollView.transform.localPosition.x;
        Jobs.Tap(scroll.RightSlideArrowButton, 120);
        Assert.True(scroll.ScrollView.transform.localPosition.x < start);
        Jobs.Tap(scroll.LeftSlideArrowButton, 120);
        Assert.Equal(start, scroll.ScrollView.transform.localPosition.x, 3);
    }

    // The side panel, closed, stays closed when the arena's window or the store opens; open, the store closes it.
    [Fact]
    public void ArenaAndStoreLeaveTheClosedSidePanelClosed_TheStoreClosesItOpen()
    {
        Jobs.LogIn("panel");
        var lt = LegendaryTeam.Instance;
        var panel = lt.MainMenuLeftSlideBoxController;
        var store = lt.CommonUIController.ButtonAddCrystal.GetComponent<Button_CommonUI_AddCurrency>();
        Jobs.Tap(Opener(WindowIdentifiers.MapArenaSelection), 120);
        Assert.False(panel.IsOpened);
        Close();
        Jobs.Tap(store, 120);
        Assert.Equal((LegendaryTeamWindows.Store, false), (lt.CurrentWindow, panel.IsOpened));
        Jobs.Tap(lt.CommonUIController.BackButton.transform);
        Assert.True(EngineHost.RunUntil(() => lt.MainMenuController.gameObject.activeInHierarchy, 300));
        Jobs.Tap(Jobs.Find<Assets.Scripts.GUI.MainMenu.MainMenu_LeftSlideBox.Button_MainMenu_LeftSlideBoxOpen>(), 120);
        Assert.True(panel.IsOpened);
        Jobs.Tap(store, 120);
        Assert.Equal((LegendaryTeamWindows.Store, false), (lt.CurrentWindow, panel.IsOpened));
    }

    /// <summary>The settings from the main menu's settings bar: they open without a throw, and each button does its job.</summary>
    [Fact]
    public void SettingsOpenFromTheBar_AndTheirButtonsDoTheirJobs()
    {
        var user = Jobs.LogIn("settings");
        var lt = LegendaryTeam.Instance;
        var windows = WindowController.Instance;
        var bar = Jobs.Find<Button_MainMenu_ToggleSettingsBar>();
        Jobs.Tap(bar);
        Assert.True(bar.ClippedBarAnimator.GetBool("IsOpened"));
        Jobs.Tap<Button_MainMenu_OpenSettingsWindow>();
        Assert.Equal(WindowIdentifiers.MainMenuGeneralSettings, windows.CurrentWindowIdentifier);
        Assert.False(bar.ClippedBarAnimator.GetBool("IsOpened"));
        // The convert forms' openings ran through: the last one opened holds the keyboard's focus.
        Assert.Contains(UICamera.selectedObject, new[] { Jobs.Find<Button_Settings_ConvertToStandaloneEmail>().gameObject, Jobs.Find<Button_Settings_ConvertToStandalone>().gameObject });

        var notifications = lt.IsNotificationsEnable;
        Jobs.Tap<Button_Settings_NotificationOperations>();
        Assert.Equal((!notifications, !notifications), (lt.IsNotificationsEnable, user.Data.NotificationsEnabled));
        Jobs.Tap(Jobs.Find<Button_Settings_SoundOnOff>().transform.parent.GetComponentsInChildren<Button_Settings_SoundOnOff>().First(button => button.ButtonType == AudioStatus.Off));
        Assert.Equal(AudioStatus.Off, lt.SoundStatus);

        Jobs.Tap<Button_Settings_Credits>();
        Assert.Equal(WindowIdentifiers.Credits, windows.CurrentWindowIdentifier);
        Close();
        Jobs.Tap<Button_Settings_Controls>();
        Assert.Equal(WindowIdentifiers.Controls, windows.CurrentWindowIdentifier);
        var key = Jobs.Find<Button_Settings_Controls_Keys>();
        Assert.Equal("1", key.KeyLabel.text);
        Jobs.Tap(key);
        Assert.Same(key, Jobs.Find<KeyboardBindingController>().CurrentSelectedKeyBinder);
        // Its toggles change the game options, which its close saves on the server.
        var controls = Jobs.Find<Window_MainMenu_Controls>();
        foreach (var toggle in new[] { controls.TapToAttackToggle, controls.QuickHealToggle, controls.AvatarPanelToggle })
            Jobs.Tap(toggle);
        Jobs.Tap<Button_KeyboardControls_CloseWindow>();
        Assert.Equal(WindowIdentifiers.MainMenuGeneralSettings, windows.CurrentWindowIdentifier);
        foreach (var option in new[] { UserGameOptions.TapToAttack, UserGameOptions.QuickHeal, UserGameOptions.AvatarPanel })
            Assert.Equal((true, true), (lt.UserData.GameOptions[option], user.Data.GameOptions[option]));

        // No Facebook user on this device: the connect button's log-in fails and its loading screen closes.
        Jobs.Tap<Button_Settings_ConnectFacebook>();
        Assert.False(windows.IsWindowOpened(WindowIdentifiers.InformationScreen));
        // A user of the log-in form: the delete button offers to clear the progress, and its close goes back.
        Jobs.Tap(lt.MainMenuController.SettingsWindow.ButtonDeleteAccount);
        Assert.Equal(WindowIdentifiers.SettingsClearProgressFacebook, windows.CurrentWindowIdentifier);
        Jobs.Tap<Button_MainMenu_CloseDeleteAccount>();
        Assert.Equal(WindowIdentifiers.MainMenuGeneralSettings, windows.CurrentWindowIdentifier);
        Close();

        Jobs.Tap<Button_HowDoI>();
        Assert.Equal(WindowIdentifiers.HowDoI, windows.CurrentWindowIdentifier);
    }

    [Fact]
    public void MusicAndSoundSettingsAreKeptForTheNextStart()
    {
        Jobs.LogIn("sound");
        Jobs.Tap(Opener(WindowIdentifiers.MainMenuGeneralSettings));
        Jobs.Tap(Jobs.Find<Button_Settings_MusicOnOff>().transform.parent.GetComponentsInChildren<Button_Settings_MusicOnOff>().First(button => button.ButtonType == AudioStatus.Off));
        var sound = Jobs.Find<Button_Settings_SoundSlider>();
        sound.Slider.value = 0.25f;
        Jobs.Tap(sound.Slider);
        var lt = LegendaryTeam.Instance;
        Assert.False(lt.AudioController.BackgroundAudioSource.enabled);
        Assert.Equal(0.25f, lt.AudioController.GuiAudioSource.volume);

        // The user logs out, and the program starts again on the same device.
        Jobs.Tap<SettingsMenu_Button_Logout>();
        Assert.True(EngineHost.RunUntil(() => WindowController.Instance.IsWindowOpened(WindowIdentifiers.AuthorizationMenuGuestWarning), 600));
        lt = Jobs.StartAgain();
        Assert.Equal((AudioStatus.Off, 0.25f, 1f), (lt.MusicStatus, lt.SoundVolume, lt.MusicVolume));
        Assert.False(lt.AudioController.BackgroundAudioSource.enabled);
        Assert.Equal(0.25f, lt.AudioController.GuiAudioSource.volume);
    }

    // Sound muted by its button, its volume kept at 1: dragging the slider up to 0.3 turns the sound on at 0.3.
    [Fact]
    public void DraggingTheMutedSoundSliderUpTurnsTheSoundOn()
    {
        Jobs.LogIn("sound");
        Jobs.Tap(Opener(WindowIdentifiers.MainMenuGeneralSettings));
        Jobs.Tap(Jobs.Find<Button_Settings_SoundOnOff>().transform.parent.GetComponentsInChildren<Button_Settings_SoundOnOff>().First(button => button.ButtonType == AudioStatus.Off));
        var lt = LegendaryTeam.Instance;
        Assert.Equal((AudioStatus.Off, 1f), (lt.SoundStatus, lt.SoundVolume));
        var sound = Jobs.Find<Button_Settings_SoundSlider>();
        sound.Slider.value = 0.3f;
        Jobs.Tap(sound.Slider);
        Assert.Equal((AudioStatus.On, 0.3f), (lt.SoundStatus, lt.SoundVolume));
    }

    [Fact]
    public void TextIsLocalizedByKey()
    {
        Jobs.LogIn("words");
        Jobs.Tap(Opener(WindowIdentifiers.MainMenuGeneralSettings));
        Assert.Equal("Notifications On", Jobs.Find<PanUILocalize>().GetComponent<UILabel>().text);
        Assert.Equal("Full Screen", Loc.Game_FullScreen);
        Assert.Equal("No_Such_Key", Loc.Get("No_Such_Key"));
    }

    [Fact]
    public void FeedbackButtonOpensTheSupportPage()
    {
        Jobs.LogIn("feedback");
        Jobs.Tap(Opener(WindowIdentifiers.MainMenuGeneralSettings));
        Jobs.Tap<Button_Feedback_SendFeedback>();
        var screen = LegendaryTeam.Instance.MainMenuController.HTMLScreen;
        Assert.Equal(WindowIdentifiers.HTMLScreen, WindowController.Instance.CurrentWindowIdentifier);
        Assert.True(screen.WebView.isShowing);
        Assert.Equal("http://support.mobilegame.example", screen.WebView.url);

        Jobs.Tap(screen.CloseButton);
        Assert.Null(screen.WebView);
        Assert.Equal(WindowIdentifiers.MainMenuGeneralSettings, WindowController.Instance.CurrentWindowIdentifier);
    }

    /// <summary>Each debug menu button, tapped in turn: what it changes on the client, and on the server where it tells it.</summary>
    [Fact]
    public void DebugMenuButtonsChangeTheUserOnClientAndServer()
    {
        var user = Jobs.LogIn("debug");
        var lt = LegendaryTeam.Instance;
        var gold = lt.UserData.Gold;
        Jobs.Tap(Opener(WindowIdentifiers.MainMenuDebug));
        Jobs.Tap<Button_Debug_AddGolds>();
        Assert.Equal(gold + 100000, lt.UserData.Gold);
        Assert.Equal(gold + 100000, user.Data.Gold);
        Assert.Equal(string.Format("{0:n0}", gold + 100000), lt.CommonUIController.GoldLabel.text);
        Jobs.Tap<Button_Debug_AddCrystals>();
        Assert.Equal((100000, 100000), (lt.UserData.Crystal, user.Data.Crystal));
        Jobs.Tap<Button_Debug_ResetResources>();
        Assert.Equal((0, 0, 0, 0), (lt.UserData.Gold, lt.UserData.Crystal, user.Data.Gold, user.Data.Crystal));

        var energy = user.Data.Energy;
        Jobs.Tap<Button_DebugAddEnergy>();
        Assert.Equal((energy + 1, energy + 1), (lt.UserData.Energy, user.Data.Energy));
        Jobs.Tap<Button_Debug_ClearEnergy>(); // on the client only
        Assert.Equal(0, lt.UserData.Energy);
        Assert.StartsWith("0", lt.CommonUIController.EnergyPanelController.EnergyLabel.text);

        Jobs.Tap<Button_Debug_RevealMap>();
        Assert.Equal((25, 25, MapModes.Hard), (lt.UserData.MaxAchievedMapId, user.Data.MaxAchievedMapId, user.Data.MaxAchievedMapMode));
        Jobs.Tap<Button_Debug_ResetMap>();
        Assert.Equal((0, 0, MapModes.Normal), (lt.UserData.MaxAchievedMapId, user.Data.MaxAchievedMapId, user.Data.MaxAchievedMapMode));

        Jobs.Tap<Button_Debug_PartyLevelUp>();
        Assert.All(lt.HeroesOnParty, hero => Assert.Equal(2, hero.Level));
        Assert.All(user.Heroes.Values.Where(hero => hero.IsOnParty), hero => Assert.Equal(2, hero.Level));
        var gladiator = lt.Heroes[(int)LegendaryLibrary.Models.General.CharacterData.CharacterTypes.Gladiator].Level;
        Jobs.Tap<Button_Debug_LevelUp>(); // kept on the client (the server hears of it offline only)
        Assert.Equal(gladiator + 1, lt.Heroes[(int)LegendaryLibrary.Models.General.CharacterData.CharacterTypes.Gladiator].Level);

        Jobs.Tap<Button_Debug_SendMailCompose>();
        Assert.Equal("Debug Message", Assert.Single(user.Mails).Subject);
        Jobs.Tap<Button_Debug_AddActivity>();
        Assert.IsType<LegendaryLibrary.Models.General.Activity.DuelActivity>(Assert.Single(user.Activities));
        Jobs.Tap<Button_Debug_ClearPvpLogs>();
        Assert.Empty(user.Activities);
        var count = lt.CommonUIController.PlayerController.NewActivityCount;
        Jobs.Tap<Button_DebugIncreaseActivity>();
        Assert.Equal(count + 1, lt.CommonUIController.PlayerController.NewActivityCount);

        user.Data.YangChestSlot.LastClaimedChestIndex = 2;
        Jobs.Tap<Button_Debug_ResetYang>();
        Assert.Equal(-1, user.Data.YangChestSlot.LastClaimedChestIndex);

        var index = Facebook.Unity.FacebookSettings.SelectedAppIndex;
        Jobs.Tap<Button_Debug_ChangeFacebookEnviorenment>();
        Assert.NotEqual(index, Facebook.Unity.FacebookSettings.SelectedAppIndex);
        Assert.False(Jobs.Find<Button_Debug_DeleteFacebookAccount>().GetComponent<BoxCollider>().enabled); // a Facebook user's only

        Jobs.Tap<Button_Debug_ChangeRank>();
        Assert.True(WindowController.Instance.IsWindowOpened(WindowIdentifiers.DebugChangeRank));
        lt.DebugChangeRank.RankComboBox.value = "3";
        lt.DebugChangeRank.LeagueComboBox.value = "Silver";
        lt.DebugChangeRank.TeamScoreLabel.text = "120";
        Jobs.Tap<Button_Debug_ChangeRankPVPButton>();
        Assert.Equal((3, Leagues.Silver, 120f), (lt.UserData.PvpData.Rank, lt.UserData.PvpData.League, lt.UserData.TeamScore));
        Assert.Equal((3, Leagues.Silver, 120f), (user.Data.PvpData.Rank, user.Data.PvpData.League, user.Data.TeamScore));
        Close();

        var lastLoggedOn = user.Data.LastLoggedOn;
        Jobs.Tap<Button_Debug_ShowDailyRewards>();
        Assert.Equal(lastLoggedOn.AddDays(-1), user.Data.LastLoggedOn);
        Assert.True(WindowController.Instance.IsWindowOpened(WindowIdentifiers.MainMenuDailyRewards));
        Close();

        Jobs.Tap<Button_Debug_ResetHero>(); // the rating window, asked for at once
        Assert.True(PanRating.Instance.PanRateWindow.gameObject.activeInHierarchy);
        Jobs.Tap<Button_Debug_ResetTutorial>();
        Assert.False(PlayerPrefs.HasKey("tutorial.json"));
        Jobs.Tap<Button_Debug_TutorialReset>();
        Assert.Equal((TutorialSteps.Completed, (byte)TutorialSteps.Completed), (lt.CurrentTutorialStep, user.Data.CurrentTutorialStep));

        // The save keeps the account under a name; the load brings it back and logs out, for the next log-in to read it.
        Jobs.Find<Assets.Scripts.GUI.MainMenu.MainMenuDebug.Button_Debug_SaveGame>().UserNameLabel.text = "slot";
        Jobs.Tap<Assets.Scripts.GUI.MainMenu.MainMenuDebug.Button_Debug_SaveGame>();
        user.Data.Gold = 777;
        Jobs.Find<Assets.Scripts.GUI.MainMenu.MainMenuDebug.Button_Debug_LoadGame>().UserNameLabel.text = "slot";
        Jobs.Tap<Assets.Scripts.GUI.MainMenu.MainMenuDebug.Button_Debug_LoadGame>();
        Assert.Equal(0, user.Data.Gold);
        Assert.True(EngineHost.RunUntil(() => WindowController.Instance.IsWindowOpened(WindowIdentifiers.AuthorizationMenuGuestWarning), 600));
    }

    // The first continent's chests, each mode's and tier's unclaimed and holding 100 gold.
    static System.Collections.Generic.Dictionary<MapModes, System.Collections.Generic.Dictionary<LegendaryLibrary.Models.General.MapData.MapProgress.ContinentRewardTier, LegendaryLibrary.Models.General.MapData.MapProgress.InGameRewardStatus>> GoldChests() =>
        new[] { MapModes.Normal, MapModes.Heroic, MapModes.Legendary }.ToDictionary(mode => mode,
            mode => System.Enum.GetValues<LegendaryLibrary.Models.General.MapData.MapProgress.ContinentRewardTier>().ToDictionary(tier => tier, tier =>
            {
                var chest = new LegendaryLibrary.Models.General.MapData.MapProgress.InGameRewardStatus(new ByteStream(new byte[11]));
                chest.RewardContent.RewardType = LegendaryLibrary.Models.General.SocialData.GiftTypes.Gold;
                chest.RewardContent.Amount = 100;
                return chest;
            }));

    // The map's continents, from the main menu: the first continent's chests (gold on the server) count the stars of its
    // stages' completed tasks; the first chest, earned by five, is claimed; the second, not yet earned, shows no claim. The map
    // zoomed out and in again, two ways; its back button leaves it.
    [Fact]
    public void MapsContinentsAreZoomedAndTheirChestsClaimedWhenEarned()
    {
        var user = Jobs.LogIn("chests", u =>
        {
            u.Data.MaxAchievedMapId = 5;
            u.Data.LastPlayedMapMode = MapModes.Normal;
            u.Data.CompletedStageTaskIndexes[1] = new System.Collections.Generic.List<byte> { 0, 1, 2 };
            u.Data.CompletedStageTaskIndexes[2] = new System.Collections.Generic.List<byte> { 0, 1, 2 };
            u.MapProgress.ContinentRewards[MapTypes.One] = GoldChests();
        });
        var lt = LegendaryTeam.Instance;
        var gold = user.Data.Gold;
        Jobs.Tap(lt.MainMenuController.CampaignButton);
        var map = lt.MapController;
        var chests = lt.ContinentRewardController;
        Assert.Equal((LegendaryTeamWindows.Map, MapTypes.One, "6"), (lt.CurrentWindow, map.CurrentContinent, chests.StarCountLabel.text));
        Jobs.Tap(chests.ContinentRewardButtons[0]);
        Assert.True(WindowController.Instance.IsWindowOpened(WindowIdentifiers.MapChestRewardWindow));
        Jobs.Tap(Jobs.Find<Assets.Scripts.GUI.Map.Button_Map_ClaimContinentReward>());
        Assert.True(EngineHost.RunUntil(() => !WindowController.Instance.IsWindowOpened(WindowIdentifiers.MapChestRewardWindow), 600));
        EngineHost.Run(60);
        Assert.Equal((gold + 100, gold + 100), (user.Data.Gold, lt.UserData.Gold));
        Assert.Equal(ContinentRewardController.ContinentChestStages.Claimed, chests.ContinentRewardButtons[0].ButtonState);
        Assert.True(user.MapProgress.ContinentRewards[MapTypes.One][MapModes.Normal][LegendaryLibrary.Models.General.MapData.MapProgress.ContinentRewardTier.Tier1].IsClaimed);
        Jobs.Tap(chests.ContinentRewardButtons[1]);
        Assert.True(WindowController.Instance.IsWindowOpened(WindowIdentifiers.MapChestRewardWindow));
        Assert.False(Jobs.Find<Assets.Scripts.GUI.Map.Button_Map_ClaimContinentReward>().gameObject.activeInHierarchy);
        Close();
        Assert.Equal(gold + 100, user.Data.Gold);

        // Zoomed out by its button over the continents, the continent's chests and flags put away, one is picked by its area; the
        // arrow zooms in on the next continent.
        Jobs.Tap(map.ZoomOutButtonGameObject.transform);
        Assert.True(map.IsZoomedOut);
        Assert.False(map.ContinentRewardPanel.activeSelf || map.ClickableWaypoints[1].ClickArea.GetComponent<BoxCollider>().enabled);
        Jobs.Tap(map.ContinentColliderButtons.First(area => area.TargetContinent == MapTypes.Two));
        Assert.Equal((MapTypes.Two, false), (map.CurrentContinent, map.IsZoomedOut));
        Jobs.Tap(Jobs.Find<Assets.Scripts.GUI.Map.Button_Map_Navigate>().transform.parent.GetComponentsInChildren<Assets.Scripts.GUI.Map.Button_Map_Navigate>()
            .First(arrow => arrow.NavigationDirection == Assets.Scripts.GUI.Map.MapController.ContinentSwitchDirection.Next));
        Assert.Equal(MapTypes.Three, map.CurrentContinent);
        Assert.True(map.ContinentRewardPanel.activeSelf && map.ClickableWaypoints[11].ClickArea.GetComponent<BoxCollider>().enabled);
        // A double tap zooms out over the continents, whose areas zoom in on theirs.
        var centre = new Vector2(Screen.width / 2, Screen.height / 2);
        Jobs.Touch(centre);
        Jobs.Touch(centre);
        Assert.True(EngineHost.RunUntil(() => map.IsZoomedOut, 100));
        Jobs.Tap(map.ContinentColliderButtons.First(area => area.TargetContinent == MapTypes.One));
        Assert.Equal((MapTypes.One, false), (map.CurrentContinent, map.IsZoomedOut));
        Assert.True(map.ContinentRewardPanel.activeSelf && map.ClickableWaypoints[1].ClickArea.GetComponent<BoxCollider>().enabled);
        Jobs.Tap(map.BackButton);
        Assert.True(EngineHost.RunUntil(() => lt.CurrentWindow == LegendaryTeamWindows.MainMenu && lt.MainMenuController.gameObject.activeInHierarchy, 300));
    }

    // The stars of a continent count every stage's completed tasks, a stage without any (its first) skipped: five on its second
    // and third stages earn the first chest, which is claimed.
    [Fact]
    public void ContinentsStarsCountTheStagesAfterOneWithoutTasks()
    {
        var user = Jobs.LogIn("gap", u =>
        {
            u.Data.MaxAchievedMapId = 5;
            u.Data.LastPlayedMapMode = MapModes.Normal;
            u.Data.CompletedStageTaskIndexes[2] = new System.Collections.Generic.List<byte> { 0, 1, 2 };
            u.Data.CompletedStageTaskIndexes[3] = new System.Collections.Generic.List<byte> { 0, 1 };
            u.MapProgress.ContinentRewards[MapTypes.One] = GoldChests();
        });
        var lt = LegendaryTeam.Instance;
        var gold = user.Data.Gold;
        Jobs.Tap(lt.MainMenuController.CampaignButton);
        Assert.Equal("5", lt.ContinentRewardController.StarCountLabel.text);
        Jobs.Tap(lt.ContinentRewardController.ContinentRewardButtons[0]);
        Jobs.Tap(Jobs.Find<Assets.Scripts.GUI.Map.Button_Map_ClaimContinentReward>());
        Assert.True(EngineHost.RunUntil(() => user.Data.Gold == gold + 100, 600));
    }

    [Fact]
    public void ConfirmationAnsweredYesIsToldYesOnly()
    {
        Jobs.LogIn("confirm");
        var screen = LegendaryTeam.Instance.InformationScreenController;
        var answers = new System.Collections.Generic.List<bool>();
        screen.ConfirmationAnswerSelected += answers.Add;
        screen.InitializeInformationScreen(InformationScreenTypes.Confirmation, Loc.Guild_JoinQuestion, 0, 0, string.Empty, false, Loc.Informationscreen_YES, Loc.InformationScreen_NO, InformationScreenButtons.Left);
        Jobs.Tap(screen.ButtonLeft);
        screen.ConfirmationAnswerSelected -= answers.Add;
        Assert.Equal(new[] { true }, answers);
        Assert.False(WindowController.Instance.IsWindowOpened(WindowIdentifiers.InformationScreen));
    }

    [Fact]
    public void StageAndDifficultyPickedOnTheMapAreStarted()
    {
        var user = Jobs.LogIn("map", u =>
        {
            u.Data.MaxAchievedMapId = 1;
            u.Data.MaxAchievedMapMode = u.Data.LastPlayedMapMode = MapModes.Legendary; // the map opens on the legendary campaign, its first stage played
            u.Data.StageScores[1] = new System.Collections.Generic.Dictionary<MapModes, int> { { MapModes.Heroic, 50 }, { MapModes.Legendary, 50 } };
            u.MapProgress.DropItems[2] = new System.Collections.Generic.List<int> { ServerHost.Users.Data.Items.Keys.First() };
        });
        var lt = LegendaryTeam.Instance;
        Jobs.Tap(lt.MainMenuController.CampaignButton);
        Assert.Equal(LegendaryTeamWindows.Map, lt.CurrentWindow);
        foreach (var mode in new[] { MapModes.Heroic, MapModes.Normal }) // the heroic campaign's map, then the normal one's
        {
            Jobs.Tap<Button_MapDifficultySelection>();
            Jobs.Tap(lt.MapController.DifficultySelectionController.PveDifficultySelectionTransform.GetComponentsInChildren<Button_Map_SelectDifficulty>().First(button => button.DifficultyMode == mode));
        }
        Jobs.Tap(WindowController.Instance.CloseButtonTransform);
        Assert.Equal(MapModes.Normal, lt.MapController.SelectedStageDifficulty);
        Jobs.Tap(lt.MapController.ClickableWaypoints[2].ClickArea.transform);
        Assert.True(WindowController.Instance.IsWindowOpened(WindowIdentifiers.LevelSelection));
        Assert.Equal(lt.Stages[2].Name, lt.LevelSelectionController.ContinentTitleLabel.text);

        var energy = lt.UserData.Energy - lt.GameServerConstants.HeroEnergyDeductionAmount;
        Jobs.Tap<Button_LevelSelection_Fight>();
        Assert.True(EngineHost.RunUntil(() => lt.UserData.LastPlayedMapId == 2, 100));
        Assert.Equal((2, MapModes.Normal, energy), (user.Data.LastPlayedMapId, user.Data.LastPlayedMapMode, user.Data.Energy));
        Assert.Equal(energy, lt.UserData.Energy);
    }

    [Fact]
    public void NewDevicesTutorial_GoesOnByTheClicksItAsksFor_IsKeptOnTheServer_AndGoesOnAtTheNextLogIn()
    {
        var lt = Jobs.Boot(null);
        Assert.True(EngineHost.RunUntil(() => lt.TutorialController != null && lt.TutorialController.TutorialInstructions.TutorialText.text == Loc.Tutorial_GiveFirstInformation_1, 600));
        Jobs.NextText();
        var tutorial = lt.TutorialController;
        Assert.Equal(TutorialSteps.RescuePriest, lt.CurrentTutorialStep);
        Assert.Equal(Loc.Tutorial_GiveFirstInformation_2, tutorial.TutorialInstructions.TutorialText.text);

        // The first fight, by the lesson's drags and taps, then its registration window, where the player registers.
        TutorialWalk.FirstFight();
        var form = Jobs.Find<Button_AuthorizationMenu_RegisterWithEmail>();
        form.InputUsername.value = "Newcomer";
        form.InputPassword.value = "secret1";
        form.InputEmail.value = "newcomer@example.org";
        Jobs.Tap(form);
        Assert.True(EngineHost.RunUntil(() => lt.IsUserDataEventListenedSuccessfully && tutorial.gameObject.activeInHierarchy && tutorial.TutorialInstructions.gameObject.activeInHierarchy, 1000));
        var user = ServerHost.Users.FindByName("newcomer");
        Assert.Equal((byte)TutorialSteps.GiveBasicMapInfo, user.Data.CurrentTutorialStep);
        Assert.Equal((TutorialSteps.GiveBasicMapInfo, 0), (tutorial.CurrentTutorialStep, tutorial.CurrentTutorialStepPoint));
        Assert.NotNull(AchievementController.Current); // past the fight, the achievements are kept

        // The map lesson's two texts, then the pointer at the campaign button; a log-out on the way leaves it.
        Jobs.NextText();
        Jobs.NextText();
        Assert.True(tutorial.PointerSprite.gameObject.activeInHierarchy);
        Assert.Same(lt.MainMenuController.CampaignButton.transform, tutorial.TargetObjectTransform);
        Jobs.Tap(Opener(WindowIdentifiers.MainMenuGeneralSettings));
        Jobs.Tap<SettingsMenu_Button_Logout>();
        Assert.True(EngineHost.RunUntil(() => WindowController.Instance.IsWindowOpened(WindowIdentifiers.AuthorizationMenuGuestWarning), 600));
        Assert.False(tutorial.gameObject.activeSelf);

        // The next log-in (the server keeps the step) goes on with the map lesson, not from the start.
        Jobs.StartAgain();
        Jobs.LogInByTheForm("newcomer");
        lt = LegendaryTeam.Instance;
        Assert.Equal(TutorialSteps.GiveBasicMapInfo, lt.TutorialController.CurrentTutorialStep);
        var text = lt.TutorialController.TutorialInstructions.TutorialText;
        Assert.True(EngineHost.RunUntil(() => text.text == Loc.Tutorial_GiveBasicMapInfo_2, 600));
        tutorial = lt.TutorialController;

        // The map: the pointer at the campaign button, a text, the pointer at the first stage's flag, its level window.
        Jobs.NextText();
        Jobs.NextText();
        Jobs.Tap(lt.MainMenuController.CampaignButton);
        Assert.Equal(LegendaryTeamWindows.Map, lt.CurrentWindow);
        Jobs.NextText();
        Assert.Same(Jobs.Find<Button_Map_ClickableWaypoint>().ClickArea.transform, tutorial.TargetObjectTransform);
        Jobs.Tap(tutorial.TargetObjectTransform);
        Assert.True(WindowController.Instance.IsWindowOpened(WindowIdentifiers.LevelSelection));

        // The first war, won by the party the new account starts with; the victory window's button back to the main menu.
        Assert.Equal(TutorialSteps.WinFirstWar, tutorial.CurrentTutorialStep);
        Jobs.Tap<Button_LevelSelection_Fight>();
        Assert.True(EngineHost.RunUntil(() => WindowController.Instance.IsWindowOpened(WindowIdentifiers.GameVictory), 20000));
        Assert.Equal(1, user.Data.MaxAchievedMapId);
        EngineHost.Run(300);
        Jobs.Tap<Button_VictoryMenu_Left>();
        Assert.True(EngineHost.RunUntil(() => tutorial.CurrentTutorialStep == TutorialSteps.ShowItemChange, 600));
        Assert.Equal((LegendaryTeamWindows.MainMenu, 0), (lt.CurrentWindow, tutorial.CurrentTutorialStepPoint));

        // Started again here (the server keeps the step), the device goes on at the item lesson.
        Assert.Equal((byte)TutorialSteps.ShowItemChange, user.Data.CurrentTutorialStep);
        lt = TutorialWalk.StartAgain(user);
        tutorial = lt.TutorialController;
        Assert.Equal((TutorialSteps.ShowItemChange, 0), (tutorial.CurrentTutorialStep, tutorial.CurrentTutorialStepPoint));

        // The item lesson: to the vault, the second hero, its first bag slot and the equip button (when the war's item is
        // the second hero's, for a slot it has empty), back to the main menu.
        Jobs.NextText();
        Jobs.Tap(lt.MainMenuController.VaultButton);
        Assert.Equal(LegendaryTeamWindows.Vault, lt.CurrentWindow);
        Jobs.NextText();
        Jobs.NextText();
        Assert.Same(lt.CommonUIController.AvatarPanelController.AvatarIcons[1].transform, tutorial.TargetObjectTransform);
        Jobs.Tap(tutorial.TargetObjectTransform);
        Jobs.NextText();
        if (tutorial.CurrentTutorialStepPoint == 6)
        {
            var hero = lt.CommonUIController.AvatarPanelController.ActiveHero;
            var itemId = hero.Inventory[0].ItemId;
            Jobs.Tap(tutorial.TargetObjectTransform);
            Assert.True(WindowController.Instance.IsWindowOpenedByType(WindowTags.Vault));
            var equip = Jobs.Find<Window_Vault_ItemComparison>().EquipButton;
            if (equip.gameObject.activeInHierarchy) // its slot is empty (a worn item's type offers a swap, and the lesson goes on)
            {
                Assert.Same(equip.transform, tutorial.TargetObjectTransform);
                Jobs.Tap(tutorial.TargetObjectTransform); // the item is worn, on the server too
                Assert.Equal(itemId, user.Heroes[hero.CharacterId].Gear[lt.Items[itemId].ItemType].ItemId);
            }
            Jobs.NextText();
        }
        Assert.Equal(9, tutorial.CurrentTutorialStepPoint);
        Jobs.Tap(lt.CommonUIController.BackButton.transform);
        Assert.True(EngineHost.RunUntil(() => tutorial.CurrentTutorialStep == TutorialSteps.WinSecondWar, 600));

        TutorialWalk.SecondWarAndRecruit(user);
        TutorialWalk.AchievementsBossAndShop(user);
        TutorialWalk.BossContinentAndSkill(user);
        TutorialWalk.GuildArenaAndUpgrade(user);
        TutorialWalk.ModesToTheEnd(user);
    }

    // The skip, at the tutorial's second text, asks first; yes leaves the fight out and opens the log-in window (no account yet),
    // where the player registers; the account goes on with the map lesson.
    [Fact]
    public void NewDevicesTutorialSkipped_AsksFirst_AndGoesOnAfterTheRegistrationWithTheMapLesson()
    {
        var lt = Jobs.Boot(null);
        Assert.True(EngineHost.RunUntil(() => lt.TutorialController != null && lt.TutorialController.TutorialInstructions.TutorialText.text == Loc.Tutorial_GiveFirstInformation_1, 600));
        Jobs.NextText();
        var tutorial = lt.TutorialController;
        Jobs.Tap<Button_Tutorial_SkipTutorial>();
        Assert.Equal(InformationScreenTypes.Confirmation, lt.InformationScreenController.CurrentScreen);
        Jobs.Tap(lt.InformationScreenController.ButtonLeft);
        Assert.True(WindowController.Instance.IsWindowOpened(WindowIdentifiers.Login));
        Jobs.Tap<Button_AuthorizationMenu_OpenRegistrationMenu>();
        var form = Jobs.Find<Button_AuthorizationMenu_RegisterWithEmail>();
        form.InputUsername.value = "Skipper";
        form.InputPassword.value = "secret1";
        form.InputEmail.value = "skipper@example.org";
        Jobs.Tap(form);
        Assert.True(EngineHost.RunUntil(() => lt.IsUserDataEventListenedSuccessfully && tutorial.gameObject.activeInHierarchy && tutorial.TutorialInstructions.gameObject.activeInHierarchy, 1000));
        Assert.Equal((byte)TutorialSteps.SkipCombatOfTutorial, ServerHost.Users.FindByName("skipper").Data.CurrentTutorialStep);
        Assert.Equal((TutorialSteps.GiveBasicMapInfo, 0, LegendaryTeamWindows.MainMenu), (tutorial.CurrentTutorialStep, tutorial.CurrentTutorialStepPoint, lt.CurrentWindow));
    }
}
