// The start's main level, windows, map and tutorial: the tutorial's prefab (GUI/TutorialManager), the settings and their
// windows, the debug menu, the feedback page, and the map's flags, difficulty and level selection windows.
using System.Linq;
using Assets.Scripts.GUI.MainMenu;
using Assets.Scripts.GUI.Window;
using LegendaryLibrary;
using LegendaryLibrary.Models.General.MapData;
using MapProgress = LegendaryLibrary.Models.General.MapData.MapProgress;
using LegendaryServer;
using UnityEngine;

public static partial class Program
{
    static partial void RegisterWindowsPrefabs()
    {
        var tutorial = Root<TutorialManager>("TutorialManager");
        // The hints are hidden until a step shows them (a shown one gets its tween then).
        foreach (var hint in new Component[] { tutorial.ArrowSprite, tutorial.PointerSprite, tutorial.DragSprite, tutorial.EnteringFightTransform, tutorial.TargetLocationAnimationTransform })
            hint.gameObject.SetActive(false);
        TapArea<Button_Tutorial_SkipTutorial>(tutorial.SkipButtonTransform);
        TapArea<Button_Tutorial_EnterFight>(tutorial.EnteringFightTransform);
        var instructions = tutorial.TutorialInstructions = Child<Window_Tutorial_TutorialInstructions>("TutorialInstructions", tutorial.transform);
        TapArea<Button_Tutorial_FinishTextWrite>(Node("Button_Tutorial_FinishTextWrite", instructions.transform).transform);
        instructions.gameObject.SetActive(false);
        EngineHost.RegisterResource("GUI/TutorialManager", tutorial.gameObject);
        // The debug menu's note that the tutorial was reset.
        EngineHost.RegisterResource("GUI/TutorialReset", Root<UIPanel>("TutorialReset").gameObject);
    }

    // A button's script on an object the scene already has: a sprite with a collider to take the tap.
    static T TapArea<T>(Transform node) where T : Component
    {
        node.gameObject.AddComponent<UISprite>();
        if (node.GetComponent<BoxCollider>() == null) node.gameObject.AddComponent<BoxCollider>();
        return Add<T>(node.gameObject);
    }

    static partial void BuildWindows(LegendaryTeam lt)
    {
        var windows = Get<WindowController>();
        // The skip's log-in window and the debug menu, each a panel of its own.
        foreach (var identifier in new[] { WindowIdentifiers.Login, WindowIdentifiers.MainMenuDebug })
            AddWindow(identifier, Node(identifier.ToString(), _level).transform);
        Add<Button_LegendaryTeam_CloseSubwindow>(windows.CloseButtonTransform.gameObject);
        windows.CloseButtonTransform.name = "Anchor_Close"; // as the tutorial finds it
        var logIn = Window(WindowIdentifiers.Login);
        Button<Button_AuthorizationMenu_OpenLoginMenu>(logIn);
        Button<Button_AuthorizationMenu_OpenRegistrationMenu>(logIn);

        // The main menu's settings and debug buttons; in the settings: the controls, music, sound, feedback and a localized label.
        var mainMenu = lt.MainMenuController.transform;
        OpenChildWindowButton(mainMenu, WindowIdentifiers.MainMenuGeneralSettings, VisibleResourceBars.Currency);
        OpenChildWindowButton(mainMenu, WindowIdentifiers.MainMenuDebug, VisibleResourceBars.Current);
        var settings = Window(WindowIdentifiers.MainMenuGeneralSettings);
        OpenChildWindowButton(settings, WindowIdentifiers.Controls, VisibleResourceBars.CurrencyEnergy);
        foreach (var status in new[] { AudioStatus.On, AudioStatus.Off })
            Button<Button_Settings_MusicOnOff>(settings).ButtonType = status;
        Button<Button_Settings_SoundSlider>(settings);
        Button<Button_Feedback_SendFeedback>(settings);
        Node("Label_Notifications", settings).AddComponent<UILabel>().gameObject.AddComponent<PanUILocalize>().Term = "Settings_Notifications_On";
        // The settings' other buttons: notifications, sound, credits, the controls with their key buttons and close.
        var general = lt.MainMenuController.SettingsWindow;
        TapArea<Button_Settings_NotificationOperations>(general.Notifications);
        foreach (var status in new[] { AudioStatus.On, AudioStatus.Off })
            Button<Button_Settings_SoundOnOff>(settings).ButtonType = status;
        Button<Button_Settings_Credits>(settings);
        AddWindow(WindowIdentifiers.Credits, general.CreditsWindow);
        Fill(general.CreditsWindow.gameObject.AddComponent<CreditsController>(), 1);
        TapArea<Button_Settings_Controls>(general.Controls);
        var controls = Window(WindowIdentifiers.Controls);
        // Its mobile menu holds the toggles: tap to attack, quick heal and the avatar panel.
        var mobile = controls.GetComponent<Window_MainMenu_Controls>();
        mobile.TogglesTransform.parent = mobile.MobileControlsMenuTransform;
        foreach (var toggle in new[] { mobile.TapToAttackToggle, mobile.QuickHealToggle, mobile.AvatarPanelToggle })
            toggle.transform.parent = mobile.TogglesTransform;
        controls.gameObject.AddComponent<KeyboardBindingController>();
        foreach (KeyboardShortcuts shortcut in System.Enum.GetValues(typeof(KeyboardShortcuts)))
            Button<Button_Settings_Controls_Keys>(controls).KeyboardShortcut = shortcut;
        Button<Button_KeyboardControls_CloseWindow>(controls);
        // The main menu's settings bar: its toggle, the settings and full-screen buttons in it; the how-do-I window.
        var bar = Button<Button_MainMenu_ToggleSettingsBar>(mainMenu);
        Button<Button_MainMenu_OpenSettingsWindow>(bar.transform);
        Button<Button_MainMenu_EnterExitFullScreen>(bar.transform);
        Button<Button_HowDoI>(mainMenu);
        AddWindow(WindowIdentifiers.HowDoI, Filled<Window_HowDoI>(_level).transform);
        // The achievements' banner, which the achievement controller finds by name once a player is past the tutorial's skip.
        Filled<AchievementSlider>(lt.CommonUIController.AchievementSlider.transform).name = "SliderItem";
        // The live notices' banner above, closed by a tap.
        var notice = lt.CommonUIController.ServerSliderAndPopupController.AbovePopupSlider.gameObject;
        notice.AddComponent<BoxCollider>();
        Add<PopUpSliderOperations>(notice);
        // The unclaimed achievements' count sits in a bubble that shows when there are some.
        lt.MainMenuController.UnclaimedAchievementsNumberlabel.transform.parent = Node("UnclaimedAchievementsBubble", mainMenu).transform;
        // The debug menu's buttons; the rank window that one of them opens, with its send button.
        var debug = Window(WindowIdentifiers.MainMenuDebug);
        foreach (var button in typeof(Button_Debug_AddGolds).Assembly.GetTypes().Where(type => type.Name.StartsWith("Button_Debug") && type != typeof(Button_Debug_ChangeRankPVPButton)).OrderBy(type => type.Name))
            Fill(Part(button, debug), 2);
        foreach (var levelUp in debug.GetComponentsInChildren<Button_Debug_LevelUp>(true)) (levelUp.Level, levelUp.Character) = (1, LegendaryLibrary.Models.General.CharacterData.CharacterTypes.Gladiator);
        foreach (var levelUp in debug.GetComponentsInChildren<Button_Debug_PartyLevelUp>(true)) levelUp.Level = 1;
        AddWindow(WindowIdentifiers.DebugChangeRank, lt.DebugChangeRank.transform);
        Button<Button_Debug_ChangeRankPVPButton>(lt.DebugChangeRank.transform);

        // The main menu's scroll: its buttons in the grid of a clipped panel that moves left and right. The seven buttons (blank
        // 100-pixel sprites, a cell of 200 apart) take 1300 pixels, 30 more than the panel shows, so each button's middle stays
        // between the panel's left and right edges (where the tutorial looks before it marks one); its arrows under their
        // object, the main menu's own arrows.
        var menu = lt.MainMenuController;
        var scroll = menu.MainMenuScrollView;
        UnityEngine.Object.Destroy(scroll.Panel.gameObject);
        scroll.Panel = scroll.ScrollView.gameObject.AddComponent<UIPanel>();
        scroll.ScrollView.movement = UIScrollView.Movement.Horizontal;
        scroll.Grid.transform.parent = scroll.ScrollView.transform;
        foreach (var button in new Component[] { menu.ConsulButton, menu.ArmoryButton, menu.SkillsButton, menu.VaultButton, menu.UpgradeItemButton, menu.GoalsButton, menu.GuildButton })
            button.transform.parent = scroll.Grid.transform;
        scroll.Panel.baseClipRegion = new Vector4(scroll.Grid.cellWidth * 3, 0, scroll.Grid.cellWidth * 6 + 70, scroll.Grid.cellHeight);
        scroll.ScrollLeft.localPosition = Vector3.right * (scroll.Panel.baseClipRegion.x - scroll.Panel.width / 2);
        scroll.ScrollRight.localPosition = Vector3.right * (scroll.Panel.baseClipRegion.x + scroll.Panel.width / 2);
        UnityEngine.Object.Destroy(menu.LeftSlideButton.gameObject);
        UnityEngine.Object.Destroy(menu.RightSlideButton.gameObject);
        menu.LeftSlideButton = scroll.LeftSlideArrowButton;
        menu.RightSlideButton = scroll.RightSlideArrowButton;
        scroll.LeftSlideArrowButton.transform.parent = scroll.RightSlideArrowButton.transform.parent = scroll.ArrowObjectsTransform;

        // The common banners' window; the arena's unlock banner holds the go-to-arena button (found by name by the tutorial).
        var banners = lt.CommonUIController.ConvertAccountAndShowBannersController.ShowCommonBannersController;
        AddWindow(WindowIdentifiers.ConvertAccountAndShowBannersCommonBanners, banners.transform);
        Button<Button_Tutorial_GoToArena>(banners.ArenaUnlockedObjectsTransform).name = "GoToArenaButton";
        // The choice of accounts when the Facebook user already has one (its three buttons the controller listens to).
        var accounts = lt.CommonUIController.ConvertAccountAndShowBannersController.ConvertFacebookAlreadyHaveAccount.transform;
        accounts.gameObject.SetActive(false);
        AddWindow(WindowIdentifiers.ConvertAccountAndShowBanners, accounts);

        // The map, from the main menu's campaign button: a flag for each stage of the maps data (a mode's stages share them; the survival stage has a button of its own), the difficulty
        // button; the difficulty window's modes; the level selection's task, enemy and reward rows and its fight button.
        lt.MainMenuController.CampaignButton.TargetWindow = LegendaryTeamWindows.Map;
        var map = lt.MapController.transform;
        foreach (var stage in ServerHost.Users.Data.Stages.Where(stage => stage.Value.MapType != MapTypes.Eternal && stage.Value.Difficulty == MapModes.Normal).Select(stage => stage.Key))
        {
            var flag = Button<Button_Map_ClickableWaypoint>(map);
            flag.name = "Waypoint_" + (100 + stage); // as the tutorial finds them
            flag.StageId = flag.Index = stage;
            flag.FlagGlow.gameObject.AddComponent<UISprite>();
            Fill(Part<MapFacebookFriends>(flag.transform), 1);
        }
        // The continents' chests panel, on the map (its controller on the map's object, Program.LoadLevel): its three chests (each
        // with its callout's pop-in); the chest's window with its reward and claim button.
        var chests = lt.ContinentRewardController;
        foreach (var tier in new[] { MapProgress.ContinentRewardTier.Tier1, MapProgress.ContinentRewardTier.Tier2, MapProgress.ContinentRewardTier.Tier3 })
        {
            var chest = Button<Button_Map_ContinentReward>(lt.MapController.ContinentRewardPanel.transform);
            chest.ContinentRewardTier = tier;
            chest.Callout.gameObject.AddComponent<TweenScale>();
            chests.ContinentRewardButtons.Add(chest);
        }
        var chestWindow = Node(WindowIdentifiers.MapChestRewardWindow.ToString(), _level).transform;
        var chestReward = Filled<Assets.Scripts.GUI.Map.MapChestRewardItem>(chestWindow);
        Add<Assets.Scripts.GUI.Map.Button_Map_ClaimContinentReward>(chestReward.ClaimButtonGameObject);
        AddWindow(WindowIdentifiers.MapChestRewardWindow, chestWindow);
        Button<Button_MapDifficultySelection>(map);
        TapArea<Assets.Scripts.GUI.Map.Button_Map_ZoomOut>(lt.MapController.ZoomOutButtonGameObject.transform);
        // Zoomed out, a continent's area zooms in on it; zoomed in, the arrows go to the next and previous continent; the
        // back button goes to the main menu. Goblin's spoils' panel is shut until its button opens it.
        lt.MapController.ContinentColliderButtons = new[] { MapTypes.One, MapTypes.Two, MapTypes.Three, MapTypes.Four, MapTypes.Five }.Select(continent =>
        {
            var area = Button<Assets.Scripts.GUI.Map.Button_Map_DirectToContinent>(lt.MapController.ContinentColliders);
            area.TargetContinent = continent;
            area.name = "Continent" + continent;
            return area;
        }).ToArray();
        lt.MapController.ContinentColliders.gameObject.SetActive(false);
        foreach (var direction in new[] { Assets.Scripts.GUI.Map.MapController.ContinentSwitchDirection.Next, Assets.Scripts.GUI.Map.MapController.ContinentSwitchDirection.Previous })
            Button<Assets.Scripts.GUI.Map.Button_Map_Navigate>(map).NavigationDirection = direction;
        Add<ReturnToMainMenu>(lt.MapController.BackButton.gameObject);
        lt.MapController.GoblinsSpoilController.gameObject.SetActive(false);
        var difficulty = lt.MapController.DifficultySelectionController;
        difficulty.name = "MapDifficultySelection";
        difficulty.PveDifficultySelectionTransform.name = "PVEDifficultySelection";
        foreach (var mode in new[] { MapModes.Normal, MapModes.Heroic, MapModes.Legendary })
        {
            var button = Button<Button_Map_SelectDifficulty>(difficulty.PveDifficultySelectionTransform);
            button.DifficultyMode = mode;
            button.name = mode + "Mode";
        }
        var levels = lt.LevelSelectionController;
        for (var row = 0; row < 4; row++)
        {
            levels.TaskItemList.Add(Filled<LevelSelection_TaskItem>(levels.TaskLabelsContainer.transform));
            levels.EnemyItemList.Add(Filled<LevelSelection_EnemyItem>(levels.EnemySpritesContainer.transform));
            levels.RewardsItemList.Add(Filled<LevelSelection_RewardItem>(levels.transform));
        }
        TapArea<Button_LevelSelection_Fight>(levels.FightButton.transform);

        // The common back button, to the main menu (the item lesson's way out of the vault).
        TapArea<Button_LegendaryTeam_OpenWindow>(lt.CommonUIController.BackButton.transform).TargetWindow = LegendaryTeamWindows.MainMenu;

        // The victory window, as the tutorial's first war ends it: the tooltip's sell label sits on its button, which the
        // window hides; the left button (to the main menu once an item is earned).
        var victory = lt.GameController.VictoryScreenScript;
        victory.OfflineTooltipSellButtonLabel.transform.parent = Node("OfflineTooltipSellButton", victory.transform).transform;
        Button<Button_VictoryMenu_Left>(victory.VictoryMenuOfflineTransform);
        // Its share-on-Facebook button.
        victory.FacebookShare.gameObject.AddComponent<UISprite>();
        Add<ShareOnFacebook>(victory.FacebookShare.gameObject);

        // The survival's unlock banner holds the go-to-survival button (found by name by the tutorial).
        Button<Button_Tutorial_GoToSurvival>(lt.CommonUIController.ConvertAccountAndShowBannersController.ShowCommonBannersController.SurvivalUnlockedObjectsTransform).name = "GoToSurvivalButton";
        // The banner of a campaign's difficulty completed, closed by the common close button.
        var completed = lt.CommonUIController.ConvertAccountAndShowBannersController.CompleteDifficultyBanner;
        completed.gameObject.SetActive(false);
        Fill(completed.gameObject.AddComponent<CompleteDifficultyBannerController>(), 1);
        AddWindow(WindowIdentifiers.ConvertAccountAndShowBannersCompleteDifficulty, completed);
        // The achievements' progress screen that comes before it when a stage moved an achievement on, and its continue button.
        Button<Button_AchievementSliderScreen_Continue>(lt.GameController.AchievementSliderScreenTransform);
    }

    static void OpenChildWindowButton(Transform parent, WindowIdentifiers target, VisibleResourceBars bars)
    {
        var button = Button<Button_MainMenu_OpenChildWindow>(parent);
        button.name = "Button_Open" + target;
        button.TargetWindow = target;
        button.VisibleResourceBars = bars;
    }

    static T Filled<T>(Transform parent) where T : Component
    {
        var part = Part<T>(parent);
        Fill(part, 1);
        return part;
    }
}
