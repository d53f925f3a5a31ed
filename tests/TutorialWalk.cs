// The tutorial's first fight (before the device has an account) and its later lessons, from the second war to the end, as a
// new account walks them (the job test in WindowsTests.cs goes on into these); each lesson run from where the one before it
// leaves the program and the server.
using System;
using System.Linq;
using Assets.Scripts.GUI.Window;
using LegendaryLibrary.Models.Documents.User;
using LegendaryLibrary.Models.General.CharacterData;
using LegendaryLibrary.Models.General.MapData;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Photon.Operations;
using LegendaryLibrary;
using LegendaryServer;
using UnityEngine;
using Xunit;

static class TutorialWalk
{
    /// <summary>
    /// From the rescue lesson's first text (a new device, no account): the fight it enters, each order given by the drag or
    /// the tap it points out, to the registration window it opens at its end.
    /// </summary>
    public static void FirstFight()
    {
        var lt = LegendaryTeam.Instance;
        var tutorial = lt.TutorialController;
        var text = tutorial.TutorialInstructions.TutorialText;
        // A text read once written out: a tap on it asks for the next text or the lesson's next order.
        Action<string> read = expected =>
        {
            Assert.True(EngineHost.RunUntil(() => text.text == expected && tutorial.TutorialInstructions.gameObject.activeInHierarchy, 2000));
            EngineHost.Run(2);
            Jobs.Tap(Jobs.Find<Button_Tutorial_FinishTextWrite>(), 200);
        };

        // Two texts, then the entering-fight sign; the fight on the first stage opens with the party the device has.
        read(Loc.Tutorial_GiveFirstInformation_2);
        read(Loc.Tutorial_RescuePriest_1);
        Assert.True(tutorial.EnteringFightTransform.gameObject.activeInHierarchy);
        Jobs.Tap<Button_Tutorial_EnterFight>();
        Assert.True(EngineHost.RunUntil(() => lt.CurrentWindow == LegendaryTeamWindows.Game, 1000));
        var game = lt.GameController;
        var gladiator = lt.Characters[(int)CharacterTypes.Gladiator];
        Assert.Equal(new[] { gladiator }, game.MyTeam);

        // A text; the gladiator dragged to the marked spot; a text; the enemy walks in and the gladiator is dragged onto it.
        read(Loc.Tutorial_RescuePriest_2);
        Drag(gladiator.CharacterTransform, tutorial.TargetLocationAnimationTransform);
        read(Loc.Tutorial_RescuePriest_3);
        Assert.True(EngineHost.RunUntil(() => tutorial.DragSprite.gameObject.activeInHierarchy && game.IsCursorEventsEnabled, 1000));
        Drag(gladiator.CharacterTransform, game.OtherTeam.Single().CharacterTransform);

        // The enemy falls; a text; the priest walks in, two texts; the priest dragged onto the gladiator heals it.
        read(Loc.Tutorial_RescuePriest_4);
        read(Loc.Tutorial_RescuePriest_5);
        var priest = lt.Characters[(int)CharacterTypes.Priest];
        Assert.Contains(priest, game.MyTeam);
        read(Loc.Tutorial_RescuePriest_6);
        Drag(priest.CharacterTransform, gladiator.CharacterTransform);

        // A text; the skill button marked, tapped; a new enemy hits the priest; a text; the gladiator dragged onto the enemy.
        read(Loc.Tutorial_RescuePriest_7);
        Assert.Same(game.SkillButtons[0].transform, tutorial.TargetObjectTransform);
        Jobs.Tap(game.SkillButtons[0]);
        read(Loc.Tutorial_RescuePriest_8);
        Drag(gladiator.CharacterTransform, game.OtherTeam.Single().CharacterTransform);

        // The fight won; the last text; the registration window.
        Assert.True(EngineHost.RunUntil(() => text.text == Loc.Tutorial_RescuePriest_9, 2000));
        Assert.True(game.StageFinalResult);
        read(Loc.Tutorial_RescuePriest_9);
        Assert.True(EngineHost.RunUntil(() => WindowController.Instance.IsWindowOpened(WindowIdentifiers.Registration), 100));
    }

    // A finger put on one object, drawn to another (followed as it moves) frame by frame, and lifted there.
    internal static void Drag(Transform from, Transform to)
    {
        var camera = Camera.main;
        Vector2 start = camera.WorldToScreenPoint(from.position);
        Input.SetTouches(new Touch { position = start, phase = TouchPhase.Began });
        EngineHost.Step();
        for (var i = 1; i <= 10; i++)
        {
            Input.SetTouches(new Touch { position = Vector2.Lerp(start, camera.WorldToScreenPoint(to.position), i / 10f), phase = TouchPhase.Moved });
            EngineHost.Step();
        }
        Input.SetTouches(new Touch { position = camera.WorldToScreenPoint(to.position), phase = TouchPhase.Ended });
        EngineHost.Step();
        Input.SetTouches();
        EngineHost.Step();
    }

    /// <summary>
    /// From the main menu at WinSecondWar with the first war won (MaxAchievedMapId 1): the map, the
    /// second stage's flag, its fight with the auto-attack lesson, the win; the daily reward, the consul and a
    /// recruited hero; until the server holds CollectAchievementRewards.
    /// </summary>
    public static void SecondWarAndRecruit(ServerUser user)
    {
        var lt = LegendaryTeam.Instance;
        var tutorial = lt.TutorialController;
        Assert.True(EngineHost.RunUntil(() => tutorial.TutorialInstructions.TutorialText.text == Loc.Tutorial_WinSecondWar_1, 600));

        // The second war: a text, the pointer at the campaign button, the map, the second stage's flag.
        Jobs.NextText();
        Assert.Same(lt.MainMenuController.CampaignButton.transform, tutorial.TargetObjectTransform);
        Jobs.Tap(lt.MainMenuController.CampaignButton);
        Assert.Equal((LegendaryTeamWindows.Map, 2), (lt.CurrentWindow, tutorial.CurrentTutorialStepPoint));
        Jobs.Tap(tutorial.TargetObjectTransform);
        Assert.True(WindowController.Instance.IsWindowOpened(WindowIdentifiers.LevelSelection));

        // The fight stops for the auto-attack lesson: a text, the pointer at the auto-attack button, a text; then the win.
        Jobs.Tap<Button_LevelSelection_Fight>();
        Assert.True(EngineHost.RunUntil(() => tutorial.TutorialInstructions.TutorialText.text == Loc.Tutorial_WinSecondWar_AutoAttack_1, 2000));
        Assert.Equal(LegendaryTeamWindows.Game, lt.CurrentWindow);
        Jobs.NextText();
        EngineHost.Run(40);
        Assert.Same(lt.GameController.AutoAttackButtonTransform, tutorial.TargetObjectTransform);
        Jobs.Tap(tutorial.TargetObjectTransform);
        Assert.True(EngineHost.RunUntil(() => tutorial.TutorialInstructions.TutorialText.text == Loc.Tutorial_WinSecondWar_AutoAttack_2, 600));
        Jobs.NextText();
        Assert.True(EngineHost.RunUntil(() => WindowController.Instance.IsWindowOpened(WindowIdentifiers.GameVictory), 20000));
        Assert.Equal(2, user.Data.MaxAchievedMapId);
        EngineHost.Run(300);
        Jobs.Tap<Button_VictoryMenu_Left>();
        Assert.True(EngineHost.RunUntil(() => tutorial.CurrentTutorialStep == TutorialSteps.RecruitAHero, 600));
        Assert.Equal((byte)TutorialSteps.RecruitAHero, user.Data.CurrentTutorialStep);
        Assert.Equal(LegendaryTeamWindows.MainMenu, lt.CurrentWindow);

        // The daily reward: a text, the pointer at its button, the window, its collect button.
        Assert.True(EngineHost.RunUntil(() => tutorial.TutorialInstructions.TutorialText.text == Loc.Tutorial_GiveBasicMapInfo_0, 600));
        Jobs.NextText();
        Assert.Same(lt.MainMenuController.OpenDailyRewardWindowButton.transform, tutorial.TargetObjectTransform);
        Jobs.Tap(tutorial.TargetObjectTransform);
        Assert.True(WindowController.Instance.IsWindowOpened(WindowIdentifiers.MainMenuDailyRewards));
        Assert.NotNull(tutorial.TargetObjectTransform.GetComponent<Button_DailyReward_Collect>());
        var goldBefore = user.Data.Gold; // the stages' gold
        Jobs.Tap(tutorial.TargetObjectTransform);
        Assert.Equal(goldBefore + 100, user.Data.Gold);

        // The consul: a text, the pointer at its button, a text, another hero (one the party lacks) brought to the middle, a
        // text, the pointer at it, its information window, the recruit button; a text, back to the main menu.
        Assert.Equal(Loc.Tutorial_RecruitAHero_1, tutorial.TutorialInstructions.TutorialText.text);
        Jobs.NextText();
        Assert.Same(lt.MainMenuController.ConsulButton.transform, tutorial.TargetObjectTransform);
        Jobs.Tap(tutorial.TargetObjectTransform);
        Assert.Equal(LegendaryTeamWindows.Consul, lt.CurrentWindow);
        Assert.True(EngineHost.RunUntil(() => tutorial.TutorialInstructions.TutorialText.text == Loc.Tutorial_RecruitAHero_2, 600));
        Jobs.NextText();
        var priest = lt.ConsulController.CharacterTransformList.Single(figure => figure.GetComponent<Consul_Character_Script>().CharacterIndex == (int)CharacterTypes.Priest);
        Jobs.Tap(priest);
        Assert.True(EngineHost.RunUntil(() => tutorial.TutorialInstructions.TutorialText.text == Loc.Tutorial_RecruitAHero_3, 600));
        Jobs.NextText();
        Assert.Same(priest, tutorial.TargetObjectTransform);
        Jobs.Tap(priest);
        Assert.True(WindowController.Instance.IsWindowOpened(WindowIdentifiers.ConsulCharacterInformation));
        Assert.NotNull(tutorial.TargetObjectTransform.GetComponent<Button_CharacterInformation_Left>());
        Jobs.Tap(tutorial.TargetObjectTransform);
        Assert.True(user.Heroes[(int)CharacterTypes.Priest].IsOnParty);
        Assert.True(EngineHost.RunUntil(() => tutorial.TutorialInstructions.TutorialText.text == Loc.Tutorial_RecruitAHero_4, 600));
        Jobs.NextText();
        Assert.Equal((byte)TutorialSteps.CollectAchievementRewards, user.Data.CurrentTutorialStep);
        Jobs.Tap(lt.CommonUIController.BackButton.transform);
        Assert.True(EngineHost.RunUntil(() => tutorial.CurrentTutorialStep == TutorialSteps.CollectAchievementRewards, 600));
        Assert.Equal(LegendaryTeamWindows.MainMenu, lt.CurrentWindow);
    }

    /// <summary>
    /// From a restart with the server at CollectAchievementRewards (the second war won, a third hero on the party): the
    /// third stage won, the goal's reward claimed, the fourth stage won from the map's continue button, an item bought
    /// in the armory; ends on the main menu with the boss's text shown and the server at GiveBossInformation.
    /// </summary>
    public static void AchievementsBossAndShop(ServerUser user)
    {
        Assert.Equal((byte)TutorialSteps.CollectAchievementRewards, user.Data.CurrentTutorialStep);
        // The gold a player has by the armory's lesson (the stages' gold, which a lost fight or a fallen hero makes less).
        user.Data.Gold = Math.Max(user.Data.Gold, 400);
        var lt = StartAgain(user);
        var tutorial = lt.TutorialController;
        var windows = WindowController.Instance;
        Assert.Equal((TutorialSteps.CollectAchievementRewards, 0), (tutorial.CurrentTutorialStep, tutorial.CurrentTutorialStepPoint));

        // Below the third stage the lesson sends the player to the map; the third stage won there, as the first war was.
        Assert.Same(lt.MainMenuController.CampaignButton.transform, tutorial.TargetObjectTransform);
        Jobs.Tap(lt.MainMenuController.CampaignButton);
        Assert.Equal((LegendaryTeamWindows.Map, 1), (lt.CurrentWindow, tutorial.CurrentTutorialStepPoint));
        Jobs.Tap(lt.MapController.ClickableWaypoints[3].ClickArea.transform);
        WinTheStageOpened(lt);
        Assert.Equal(3, user.Data.MaxAchievedMapId);
        Assert.True(EngineHost.RunUntil(() => tutorial.CurrentTutorialStepPoint == 2, 600));
        Assert.Equal(LegendaryTeamWindows.MainMenu, lt.CurrentWindow);

        // The goals: a text, the pointer at the goals button, the goals window, the first goal's reward claimed.
        Jobs.NextText();
        Assert.Same(lt.MainMenuController.GoalsButton.transform, tutorial.TargetObjectTransform);
        Jobs.Tap(tutorial.TargetObjectTransform);
        Assert.Equal(LegendaryTeamWindows.Goals, lt.CurrentWindow);
        Jobs.NextText();
        Assert.Equal(5, tutorial.CurrentTutorialStepPoint);
        var crystal = user.Data.Crystal;
        Jobs.Tap(tutorial.TargetObjectTransform);
        Assert.True(user.Data.Crystal > crystal);
        Assert.Equal((byte)TutorialSteps.WaitForBossFight, user.Data.CurrentTutorialStep);
        Back();
        Assert.Equal((TutorialSteps.WaitForBossFight, 0, LegendaryTeamWindows.MainMenu), (tutorial.CurrentTutorialStep, tutorial.CurrentTutorialStepPoint, lt.CurrentWindow));

        // The wait for the fourth stage: the pointer at the campaign button, then at the map's continue button, which
        // opens the next stage's level window.
        Assert.Same(lt.MainMenuController.CampaignButton.transform, tutorial.TargetObjectTransform);
        Jobs.Tap(lt.MainMenuController.CampaignButton);
        Assert.Equal((LegendaryTeamWindows.Map, 1), (lt.CurrentWindow, tutorial.CurrentTutorialStepPoint));
        Assert.Same(lt.MapController.ContinueFightButton.transform, tutorial.TargetObjectTransform);
        Jobs.Tap(tutorial.TargetObjectTransform);
        WinTheStageOpened(lt);
        Assert.Equal(4, user.Data.MaxAchievedMapId);
        Assert.Equal((byte)TutorialSteps.ShowItemBuySell, user.Data.CurrentTutorialStep);
        Assert.True(EngineHost.RunUntil(() => tutorial.CurrentTutorialStep == TutorialSteps.ShowItemBuySell && tutorial.CurrentTutorialStepPoint == 0, 600));
        Assert.Equal(LegendaryTeamWindows.MainMenu, lt.CurrentWindow);

        // The armory: a text, the armory button, a text, the free renewal, two texts, an item of the shelf, its buy button.
        Jobs.NextText();
        Jobs.Tap(lt.MainMenuController.ArmoryButton);
        Assert.Equal((LegendaryTeamWindows.Armory, 3), (lt.CurrentWindow, tutorial.CurrentTutorialStepPoint));
        Jobs.NextText();
        Assert.Same(lt.ArmoryController.FreeRenewalButton.transform, tutorial.TargetObjectTransform);
        Jobs.Tap(tutorial.TargetObjectTransform);
        Assert.NotEmpty(user.Data.UserStore);
        Jobs.NextText();
        Jobs.NextText();
        Assert.Same(lt.ArmoryController.StoreBackgroundPanel, tutorial.TargetObjectTransform);
        Jobs.Tap(lt.InventorySystemRoot.StoreSlots.Find(slot => slot.ID == 1));
        Assert.Equal(8, tutorial.CurrentTutorialStepPoint);
        var gold = user.Data.Gold;
        Jobs.Tap<Button_Armory_LeftButton>();
        Assert.True(user.Data.Gold < gold);
        Assert.Equal((byte)TutorialSteps.GiveBossInformation, user.Data.CurrentTutorialStep);

        // Back to the main menu, where the boss's lesson begins.
        Assert.True(EngineHost.RunUntil(() => !windows.IsWindowOpenedByType(WindowTags.Armory), 200));
        Back();
        Assert.True(EngineHost.RunUntil(() => tutorial.CurrentTutorialStep == TutorialSteps.GiveBossInformation, 600));
        Assert.Equal((LegendaryTeamWindows.MainMenu, 0), (lt.CurrentWindow, tutorial.CurrentTutorialStepPoint));
    }

    // The common back button, once the currency bar has counted what was paid or earned (the button waits for it).
    static void Back()
    {
        var back = LegendaryTeam.Instance.CommonUIController.BackButton;
        Assert.True(EngineHost.RunUntil(() => back.GetComponent<Collider>().enabled, 600));
        Jobs.Tap(back.transform);
    }

    // The level window open on the map: its fight won by the party (auto attack, the second war's lesson, on if the device has
    // it off; the achievements' progress screen continued when the stage moved one on), the victory window's button.
    static void WinTheStageOpened(LegendaryTeam lt)
    {
        Assert.True(WindowController.Instance.IsWindowOpened(WindowIdentifiers.LevelSelection));
        Jobs.Tap<Button_LevelSelection_Fight>();
        Assert.True(EngineHost.RunUntil(() => lt.GameController.AutoAttackButtonTransform.gameObject.activeInHierarchy, 2000));
        if (!lt.GameController.IsAutoAttackEnabled) Jobs.Tap(lt.GameController.AutoAttackButtonTransform);
        Assert.True(EngineHost.RunUntil(() => WindowController.Instance.IsWindowOpened(WindowIdentifiers.GameVictory), 30000));
        EngineHost.Run(300);
        if (lt.GameController.AchievementSliderScreenTransform.gameObject.activeInHierarchy)
            Jobs.Tap(Jobs.Find<Button_AchievementSliderScreen_Continue>(), 300);
        Jobs.Tap<Button_VictoryMenu_Left>();
    }

    /// <summary>
    /// From a restart with the server at GiveBossInformation and stage 4 won, to the server at GuildUnlocked: the boss
    /// lesson's text, stage 5 won (the second continent), the skill lesson (its boss banner, the chest, a skill point
    /// spent, the second hero), and, after stages 6 and 7, stage 8 won (the second boss).
    /// </summary>
    public static void BossContinentAndSkill(ServerUser user)
    {
        Assert.Equal((byte)TutorialSteps.GiveBossInformation, user.Data.CurrentTutorialStep);
        Assert.Equal(4, user.Data.MaxAchievedMapId);
        // The party a player has by the time the first boss falls, its stages played again on the way: level 8 (a lower party
        // loses to the boss on stage 5 as often as not), skill points unspent.
        foreach (var hero in user.Heroes.Values.Where(hero => hero.IsOnParty && hero.Level < 8))
        {
            hero.Level = 8;
            hero.Experience = 0;
            hero.UnspentSkillPoints = (hero.Level - 1) / 2 + 1 - hero.SpentSkillPoints.Values.Sum();
        }
        var lt = StartAgain(user);
        var tutorial = lt.TutorialController;
        var text = tutorial.TutorialInstructions.TutorialText;

        // The boss lesson's text; the second continent's text; then the first boss, stage 5, won from the map.
        Assert.True(EngineHost.RunUntil(() => text.text == Loc.Tutorial_GiveBossInformation_1, 600));
        Jobs.NextText();
        Assert.Equal((TutorialSteps.WaitForSecondContinentUnlocked, (byte)TutorialSteps.WaitForSecondContinentUnlocked), (tutorial.CurrentTutorialStep, user.Data.CurrentTutorialStep));
        Assert.True(EngineHost.RunUntil(() => text.text == Loc.Tutorial_WaitForSecondContinentUnlocked_1, 600));
        Jobs.NextText();
        WinStage(lt, 5);
        Assert.Equal(5, LegendaryTeam.Instance.UserData.MaxAchievedMapId);
        Assert.Equal((byte)TutorialSteps.LearnSkill, user.Data.CurrentTutorialStep);

        // The skill lesson: on the main menu the boss banner, turned down.
        Assert.True(EngineHost.RunUntil(() => WindowController.Instance.IsWindowOpened(WindowIdentifiers.ConvertAccountAndShowBannersCommonBanners), 600));
        Assert.Equal((TutorialSteps.LearnSkill, LegendaryTeamWindows.MainMenu), (tutorial.CurrentTutorialStep, lt.CurrentWindow));
        Jobs.Tap(Jobs.Find<ShowCommonBannersController>().ButtonCancelClicked.transform, 100);

        // The chest: a text, its button, a text, the first item's claim, the window's close.
        Assert.True(EngineHost.RunUntil(() => text.text == Loc.Tutorial_LearnSkill_YangsChest_1, 600));
        Jobs.NextText();
        Assert.Same(lt.MainMenuController.YangsChestButton.transform, tutorial.TargetObjectTransform);
        Jobs.Tap(tutorial.TargetObjectTransform);
        Assert.True(WindowController.Instance.IsWindowOpened(WindowIdentifiers.MainMenuYangsChest));
        Jobs.NextText();
        Jobs.Tap(tutorial.TargetObjectTransform);
        Assert.Equal(0, user.Data.YangChestSlot.LastClaimedChestIndex);
        Assert.Same(WindowController.Instance.CloseButtonTransform, tutorial.TargetObjectTransform);
        Jobs.Tap(tutorial.TargetObjectTransform);
        Assert.Equal(WindowIdentifiers.None, WindowController.Instance.CurrentWindowIdentifier);

        // The skills: a text, the skills button, two texts, the first skill, a text, the upgrade, a text, the second hero.
        Assert.True(EngineHost.RunUntil(() => text.text == Loc.Tutorial_LearnSkill_1, 600));
        Jobs.NextText();
        Assert.Same(lt.MainMenuController.SkillsButton.transform, tutorial.TargetObjectTransform);
        Jobs.Tap(tutorial.TargetObjectTransform);
        Assert.Equal(LegendaryTeamWindows.Skills, lt.CurrentWindow);
        Jobs.NextText();
        Jobs.NextText();
        Assert.Same(lt.SkillsController.SkillIcons[0].transform, tutorial.TargetObjectTransform);
        Jobs.Tap(tutorial.TargetObjectTransform);
        Jobs.NextText();
        Assert.Same(lt.SkillsController.UpgradeButton.transform, tutorial.TargetObjectTransform);
        var active = user.Heroes[(int)lt.CommonUIController.AvatarPanelController.ActiveHero.Character.CharacterType];
        var unspent = active.UnspentSkillPoints;
        Jobs.Tap(tutorial.TargetObjectTransform);
        Assert.Equal((2, unspent - 1), (active.SpentSkillPoints.Values.Sum(), active.UnspentSkillPoints));
        Jobs.NextText();
        Assert.Same(lt.CommonUIController.AvatarPanelController.AvatarIcons[1].transform, tutorial.TargetObjectTransform);
        Jobs.Tap(tutorial.TargetObjectTransform);
        Assert.NotSame(active, user.Heroes[(int)lt.CommonUIController.AvatarPanelController.ActiveHero.Character.CharacterType]);

        // Back to the main menu, the lesson's last text.
        Jobs.Tap(lt.CommonUIController.BackButton.transform);
        Assert.Equal(LegendaryTeamWindows.MainMenu, lt.CurrentWindow);
        Assert.True(EngineHost.RunUntil(() => text.text == Loc.Tutorial_LearnSkill_4, 600));
        Jobs.NextText();
        Assert.Equal((TutorialSteps.WaitForSecondBossFight, (byte)TutorialSteps.WaitForSecondBossFight), (tutorial.CurrentTutorialStep, user.Data.CurrentTutorialStep));

        // Stages 6 and 7 won in the meantime; after a restart the second boss, stage 8, won from the map.
        lt = PlayedOnTo(user, 7);
        Assert.True(EngineHost.RunUntil(() => lt.TutorialController.CurrentTutorialStep == TutorialSteps.WaitForSecondBossFight && lt.TutorialController.CurrentTutorialStepPoint == 1, 600));
        WinStage(lt, 8);
        Assert.Equal(8, LegendaryTeam.Instance.UserData.MaxAchievedMapId);
        Assert.Equal((byte)TutorialSteps.GuildUnlocked, user.Data.CurrentTutorialStep);
        Assert.Equal(TutorialSteps.GuildUnlocked, lt.TutorialController.CurrentTutorialStep);
    }

    // The player has played on to the stage (and rested, energy full again) when the program starts again.
    static LegendaryTeam PlayedOnTo(ServerUser user, int stage)
    {
        user.Data.MaxAchievedMapId = stage;
        user.Data.Energy = ServerHost.Users.Data.Settings.GameServerConstants.MaxEnergy;
        return StartAgain(user);
    }

    // The program started again: a device that keeps its log-in goes to the main menu by itself, another logs in by the form.
    public static LegendaryTeam StartAgain(ServerUser user)
    {
        var lt = Jobs.StartAgain();
        Assert.True(EngineHost.RunUntil(() => Jobs.Find<Button_AuthorizationMenu_OpenLoginMenu>().gameObject.activeInHierarchy || lt.IsUserDataEventListenedSuccessfully, 2000));
        if (lt.IsUserDataEventListenedSuccessfully)
            Assert.True(EngineHost.RunUntil(() => lt.MainMenuController.gameObject.activeInHierarchy && !lt.LoadingController.IsLoadingPanelOpened, 2000));
        else
            Jobs.LogInByTheForm(user.Data.Name);
        EngineHost.Run(40);
        return lt;
    }

    // The campaign button (and the difficulty, when one is given), the stage's flag, its fight won, back to the main menu.
    static void WinStage(LegendaryTeam lt, int stage, MapModes? mode = null)
    {
        Jobs.Tap(lt.MainMenuController.CampaignButton);
        Assert.Equal(LegendaryTeamWindows.Map, lt.CurrentWindow);
        if (mode != null)
        {
            Jobs.Tap<Button_MapDifficultySelection>();
            Jobs.Tap(lt.MapController.DifficultySelectionController.PveDifficultySelectionTransform.GetComponentsInChildren<Button_Map_SelectDifficulty>().First(button => button.DifficultyMode == mode));
        }
        Jobs.Tap(lt.MapController.ClickableWaypoints[stage].ClickArea.transform);
        WinTheStageOpened(lt);
        Assert.True(EngineHost.RunUntil(() => lt.CurrentWindow == LegendaryTeamWindows.MainMenu, 600));
        EngineHost.Run(100);
    }

    /// <summary>
    /// Steps 14-17, from a restart with the server at step 14 and stage 8 the furthest won (three heroes on the party), to
    /// the server at step 18. On the way the server is given stage 14 as the furthest won before the second restart.
    /// </summary>
    public static void GuildArenaAndUpgrade(ServerUser user)
    {
        Assert.Equal((byte)TutorialSteps.GuildUnlocked, user.Data.CurrentTutorialStep);
        new OtherPlayer("Founder").Send(OperationCode.CreateGuild, ParameterCode.GuildName, "Wayfarers", ParameterCode.IsPrivate, false);
        StartAgain(user);
        var lt = LegendaryTeam.Instance;
        var tutorial = lt.TutorialController;
        var windows = WindowController.Instance;
        Assert.Equal((TutorialSteps.GuildUnlocked, 0), (tutorial.CurrentTutorialStep, tutorial.CurrentTutorialStepPoint));

        // The guild lesson waits for stage 9 won; back at the main menu, a text and the question whether to join a guild: yes,
        // into another player's public guild.
        WinStage(LegendaryTeam.Instance, 9);
        Assert.Equal(9, LegendaryTeam.Instance.UserData.MaxAchievedMapId);
        Assert.True(EngineHost.RunUntil(() => tutorial.TutorialInstructions.TutorialText.text == Loc.Tutorial_Guild_1, 600));
        Jobs.NextText();
        Assert.Equal(InformationScreenTypes.Confirmation, lt.InformationScreenController.CurrentScreen);
        Jobs.Tap(lt.InformationScreenController.ButtonLeft);
        Assert.True(EngineHost.RunUntil(() => tutorial.TutorialInstructions.TutorialText.text == Loc.Tutorial_Guild_2, 600));
        Jobs.NextText();
        Assert.Equal("Wayfarers", user.Data.GuildInfo.GuildName);
        Assert.Equal("Wayfarers", lt.GuildController.GuildProfile.Name);
        // The pointer at the guild button; the guild window, closed.
        Assert.Same(lt.MainMenuController.GuildButton.transform, tutorial.TargetObjectTransform);
        Jobs.Tap(tutorial.TargetObjectTransform);
        Assert.True(windows.IsWindowOpened(WindowIdentifiers.Guild));
        Jobs.Tap(windows.CloseButtonTransform);
        Assert.True(EngineHost.RunUntil(() => user.Data.CurrentTutorialStep == (byte)TutorialSteps.DoneForV1, 600));

        // Done for now: the lesson waits for stage 10 won (10 % MapMaximumNumberOfMaps, 25 in the data, is 10); back at the
        // main menu, the arena's unlock banner with its go-to-arena button marked.
        WinStage(LegendaryTeam.Instance, 10);
        Assert.Equal(10, LegendaryTeam.Instance.UserData.MaxAchievedMapId);
        Assert.Equal((byte)TutorialSteps.ArenaUnlocked, user.Data.CurrentTutorialStep);
        Assert.True(EngineHost.RunUntil(() => windows.IsWindowOpened(WindowIdentifiers.ConvertAccountAndShowBannersCommonBanners) && tutorial.IsMarking, 600));
        Assert.Equal("GoToArenaButton", tutorial.TargetObjectTransform.name);
        Jobs.Tap(tutorial.TargetObjectTransform);
        // The main menu's arena button marked: the fight menu, the arena's window from it, closed.
        Assert.Same(lt.MainMenuController.ArenaButton.transform, tutorial.TargetObjectTransform);
        Jobs.Tap(tutorial.TargetObjectTransform);
        Assert.True(windows.IsWindowOpened(WindowIdentifiers.EnterFightButtonCollection));
        Jobs.Tap(windows.GetWindowData(WindowIdentifiers.EnterFightButtonCollection).WindowTransform.GetComponentsInChildren<Assets.Scripts.GUI.MainMenu.Button_MainMenu_OpenChildWindow>()
            .First(button => button.TargetWindow == WindowIdentifiers.MapArenaSelection));
        Assert.True(windows.IsWindowOpened(WindowIdentifiers.MapArenaSelection));
        Jobs.Tap(windows.CloseButtonTransform);
        Assert.True(EngineHost.RunUntil(() => user.Data.CurrentTutorialStep == (byte)TutorialSteps.UpgradeAnItem, 600));
        Jobs.Tap(windows.CloseButtonTransform); // the fight menu beneath

        // The item lesson waits for stage 15 won: the player has played on to stage 14 when the program starts again.
        PlayedOnTo(user, 14);
        lt = LegendaryTeam.Instance;
        tutorial = lt.TutorialController;
        windows = WindowController.Instance;
        Assert.Equal((TutorialSteps.UpgradeAnItem, 0), (tutorial.CurrentTutorialStep, tutorial.CurrentTutorialStepPoint));
        WinStage(LegendaryTeam.Instance, 15);
        Assert.Equal(15, LegendaryTeam.Instance.UserData.MaxAchievedMapId);
        Assert.True(EngineHost.RunUntil(() => tutorial.TutorialInstructions.TutorialText.text == Loc.Tutorial_UpgradeAnItem_1, 600));
        Jobs.NextText();
        // The pointer at the upgrade button: the item upgrade window, a text, the pointer at its select-item button: the item
        // picker, a text. No party hero holds an amulet to upgrade (the data has none), so the lesson shuts the upgrade window
        // and ends with its last text.
        Assert.Same(lt.MainMenuController.UpgradeItemButton.transform, tutorial.TargetObjectTransform);
        Jobs.Tap(tutorial.TargetObjectTransform);
        Assert.True(windows.IsWindowOpened(WindowIdentifiers.VaultItemUpgrade));
        Jobs.NextText();
        Assert.Same(lt.VaultController.ItemUpgrade.ButtonSelectItem.transform, tutorial.TargetObjectTransform);
        Jobs.Tap(tutorial.TargetObjectTransform);
        Assert.True(windows.IsWindowOpened(WindowIdentifiers.VaultUpgradeItemInventory));
        Jobs.NextText();
        Assert.False(windows.IsWindowOpened(WindowIdentifiers.VaultItemUpgrade));
        Assert.Equal(Loc.Tutorial_UpgradeAnItem_4, tutorial.TutorialInstructions.TutorialText.text);
        Jobs.NextText();
        Assert.True(EngineHost.RunUntil(() => user.Data.CurrentTutorialStep == (byte)TutorialSteps.NormalModeComplete, 600));
        Assert.Equal(TutorialSteps.NormalModeComplete, tutorial.CurrentTutorialStep);
    }

    /// <summary>
    /// The last steps: the normal campaign's end (the survival's unlock banner, survival's difficulty window, the completed
    /// campaign's banner and the heroic campaign's first stage), the heroic and the legendary campaign's ends, to the
    /// tutorial's end on the server; then a log-in again does not start it again.
    /// </summary>
    public static void ModesToTheEnd(ServerUser user)
    {
        Assert.Equal((byte)TutorialSteps.NormalModeComplete, user.Data.CurrentTutorialStep);
        // The normal campaign up to its 19th stage, and a party that wins the modes' last stages.
        foreach (var hero in user.Heroes.Values) hero.Level = 20;
        PlayedOnTo(user, 19);
        var lt = LegendaryTeam.Instance;
        var tutorial = lt.TutorialController;
        Assert.Equal((TutorialSteps.NormalModeComplete, 0), (tutorial.CurrentTutorialStep, tutorial.CurrentTutorialStepPoint));
        WinStage(LegendaryTeam.Instance, 20, MapModes.Normal);
        // Back at the main menu, the survival's unlock banner; its survival button leads to the map's survival button.
        var windows = WindowController.Instance;
        Assert.True(EngineHost.RunUntil(() => windows.IsWindowOpened(WindowIdentifiers.ConvertAccountAndShowBannersCommonBanners), 600));
        EngineHost.Run(40);
        Assert.Equal("GoToSurvivalButton", tutorial.TargetObjectTransform.name);
        Jobs.Tap(tutorial.TargetObjectTransform);
        Assert.True(EngineHost.RunUntil(() => tutorial.CurrentTutorialStepPoint == 3, 600));
        EngineHost.Run(10);
        Assert.Same(lt.MapController.SurvivalButton.transform, tutorial.TargetObjectTransform);
        Jobs.Tap(tutorial.TargetObjectTransform);
        // The difficulty window may be closed: the tutorial waits for the normal campaign's last stage.
        Jobs.Tap(windows.CloseButtonTransform);
        Assert.Equal(6, tutorial.CurrentTutorialStepPoint);

        // The normal campaign up to its last stage (the survival banner seen on this device), then its last stage won.
        PlayedOnTo(user, 24);
        lt = LegendaryTeam.Instance;
        tutorial = lt.TutorialController;
        windows = WindowController.Instance;
        Assert.Equal((TutorialSteps.NormalModeComplete, 6), (tutorial.CurrentTutorialStep, tutorial.CurrentTutorialStepPoint));
        WinStage(LegendaryTeam.Instance, 25, MapModes.Normal);
        Assert.Equal((MapModes.Heroic, 0), (user.Data.MaxAchievedMapMode, user.Data.MaxAchievedMapId));
        Assert.True(EngineHost.RunUntil(() => windows.IsWindowOpened(WindowIdentifiers.ConvertAccountAndShowBannersCompleteDifficulty), 600));
        Jobs.Tap(windows.CloseButtonTransform);
        Assert.True(EngineHost.RunUntil(() => tutorial.CurrentTutorialStepPoint == 9, 600));
        EngineHost.Run(10);
        Assert.Same(lt.MapController.DifficultySelectionButton.transform, tutorial.TargetObjectTransform);
        Jobs.Tap(tutorial.TargetObjectTransform);
        EngineHost.Run(10);
        Assert.Equal("HeroicMode", tutorial.TargetObjectTransform.name);
        Jobs.Tap(tutorial.TargetObjectTransform);
        EngineHost.Run(60);
        Assert.Equal("Waypoint_101", tutorial.TargetObjectTransform.parent.name);
        Jobs.Tap(tutorial.TargetObjectTransform);
        Assert.True(windows.IsWindowOpened(WindowIdentifiers.LevelSelection));
        // The heroic campaign's first stage: its fight starts the heroic step, its win the wait for the heroic campaign's end.
        Jobs.Tap<Button_LevelSelection_Fight>();
        Assert.True(EngineHost.RunUntil(() => user.Data.CurrentTutorialStep == (byte)TutorialSteps.HeroicModeComplete, 600));
        Assert.True(EngineHost.RunUntil(() => windows.IsWindowOpened(WindowIdentifiers.GameVictory), 30000));
        EngineHost.Run(300);
        Jobs.Tap<Button_VictoryMenu_Left>();
        Assert.True(EngineHost.RunUntil(() => lt.CurrentWindow == LegendaryTeamWindows.MainMenu, 600));

        // The heroic and the legendary campaign up to their last stage; each last stage won, back at the main menu its banner.
        foreach (var (mode, step) in new[] { (MapModes.Heroic, TutorialSteps.HeroicModeComplete), (MapModes.Legendary, TutorialSteps.LegendaryModeComplete) })
        {
            Assert.Equal((byte)step, user.Data.CurrentTutorialStep);
            user.Data.MaxAchievedMapMode = mode;
            PlayedOnTo(user, 24);
            lt = LegendaryTeam.Instance;
            tutorial = lt.TutorialController;
            windows = WindowController.Instance;
            Assert.Equal(step, tutorial.CurrentTutorialStep);
            WinStage(LegendaryTeam.Instance, 25, mode);
            Assert.True(EngineHost.RunUntil(() => windows.IsWindowOpened(WindowIdentifiers.ConvertAccountAndShowBannersCompleteDifficulty), 600));
            Jobs.Tap(windows.CloseButtonTransform);
            Assert.True(EngineHost.RunUntil(() => user.Data.CurrentTutorialStep == (byte)step + 1, 600));
        }
        Assert.Equal((byte)TutorialSteps.Ended, user.Data.CurrentTutorialStep);

        // A log-out, the program started again and a log-in by the form: the main menu, no tutorial.
        Jobs.Tap(lt.transform.root.GetComponentsInChildren<Assets.Scripts.GUI.MainMenu.Button_MainMenu_OpenChildWindow>(true).First(button => button.TargetWindow == WindowIdentifiers.MainMenuGeneralSettings));
        Jobs.Tap<SettingsMenu_Button_Logout>();
        Assert.True(EngineHost.RunUntil(() => windows.IsWindowOpened(WindowIdentifiers.AuthorizationMenuGuestWarning), 600));
        lt = Jobs.StartAgain();
        Jobs.LogInByTheForm(user.Data.Name);
        EngineHost.Run(200);
        Assert.Equal(TutorialSteps.Ended, lt.CurrentTutorialStep);
        Assert.True(lt.TutorialController == null || !lt.TutorialController.gameObject.activeInHierarchy);
        Assert.Equal((byte)TutorialSteps.Ended, user.Data.CurrentTutorialStep);
    }
}
