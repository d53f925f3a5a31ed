// The tutorial's segment from the achievements' lesson through the wait for the fourth stage to the armory's purchase (steps 7-9).
using System;
using Assets.Scripts.GUI.Window;
using LegendaryLibrary;
using LegendaryLibrary.Models.Documents.User;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Models.General.CharacterData;
using LegendaryServer;
using UnityEngine;
using Xunit;

static partial class TutorialWalk
{
    /// <summary>
    /// From a restart with the server at CollectAchievementRewards (the second war won, a third hero on the party): the
    /// third stage won, the goal's reward claimed, the fourth stage won from the map's continue button, an item bought
    /// in the armory; ends on the main menu with the boss's text shown and the server at GiveBossInformation.
    /// </summary>
    public static void AchievementsBossAndShop(ServerUser user)
    {
        Assert.Equal((byte)TutorialSteps.CollectAchievementRewards, user.Data.CurrentTutorialStep);
        // The stand-in pays no gold for a stage (the data has no rule for it): the gold a player has by the armory's lesson.
        user.Data.Gold = Math.Max(user.Data.Gold, 400);
        // The program started again on the device, which keeps the log-in: straight to the main menu.
        var lt = Jobs.StartAgain();
        Assert.True(EngineHost.RunUntil(() => lt.IsUserDataEventListenedSuccessfully && lt.MainMenuController.gameObject.activeInHierarchy && !lt.LoadingController.IsLoadingPanelOpened, 2000));
        EngineHost.Run(40);
        var tutorial = lt.TutorialController;
        var windows = WindowController.Instance;
        Assert.Equal((TutorialSteps.CollectAchievementRewards, 0), (tutorial.CurrentTutorialStep, tutorial.CurrentTutorialStepPoint));

        // Below the third stage the lesson sends the player to the map; the third stage won there, as the first war was.
        Assert.Same(lt.MainMenuController.CampaignButton.transform, tutorial.TargetObjectTransform);
        Jobs.Tap(lt.MainMenuController.CampaignButton);
        Assert.Equal((LegendaryTeamWindows.Map, 1), (lt.CurrentWindow, tutorial.CurrentTutorialStepPoint));
        Jobs.Tap(lt.MapController.ClickableWaypoints[3].ClickArea.transform);
        WinTheStageOpened(user, 3);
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
        WinTheStageOpened(user, 4);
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

    // The level window open on the map: its fight won by the party, the victory window's button back to the main menu.
    static void WinTheStageOpened(ServerUser user, int stage)
    {
        Assert.True(WindowController.Instance.IsWindowOpened(WindowIdentifiers.LevelSelection));
        Jobs.Tap<Button_LevelSelection_Fight>();
        Assert.True(EngineHost.RunUntil(() => WindowController.Instance.IsWindowOpened(WindowIdentifiers.GameVictory), 20000));
        Assert.Equal(stage, user.Data.MaxAchievedMapId);
        EngineHost.Run(300);
        Jobs.Tap<Button_VictoryMenu_Left>();
    }
}

[Collection("Engine")]
public class TutorialWalkBossTests
{
    [Fact]
    public void AchievementsBossAndShop()
    {
        Jobs.Boot();
        var user = ServerHost.Users.CreateAccount("Bossfighter", PlatformTypes.StandAlone);
        user.Password = "secret1";
        user.Data.CurrentTutorialStep = (byte)TutorialSteps.CollectAchievementRewards;
        user.Data.MaxAchievedMapId = user.Data.LastPlayedMapId = 2;
        user.Data.Gold = 100; // the first day's daily reward, which the recruit's lesson collects
        // The recruit's lesson's hero, on the party, as the consul's recruit makes it.
        var priest = ServerHost.Users.Data.Settings.Characters[(int)CharacterTypes.Priest];
        user.Heroes.Add(priest.CharacterId, new Hero(priest, priest.Name) { IsOnParty = true });
        Jobs.LogInByTheForm(user.Data.Name);
        Assert.True(EngineHost.RunUntil(() => PlayerPrefs.HasKey("accesstoken.json"), 600)); // the device keeps the log-in
        TutorialWalk.AchievementsBossAndShop(user);
    }
}
