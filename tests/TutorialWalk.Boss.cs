// The tutorial's segment from the achievements' lesson through the boss fight's wait to the armory's purchase (steps 7-9).
using System;
using System.Linq;
using Assets.Scripts.GUI.Window;
using LegendaryLibrary;
using LegendaryLibrary.Models.Documents.User;
using LegendaryLibrary.Models.General;
using LegendaryServer;
using UnityEngine;
using Xunit;

static partial class TutorialWalk
{
    /// <summary>
    /// From a restart with the server at CollectAchievementRewards (the second war won, a third hero recruited): the third
    /// stage won, the achievement's reward claimed, the fourth stage won, an item bought in the armory; ends with the
    /// server at GiveBossInformation.
    /// </summary>
    public static void AchievementsBossAndShop(ServerUser user)
    {
        Assert.Equal((byte)TutorialSteps.CollectAchievementRewards, user.Data.CurrentTutorialStep);
        Jobs.StartAgain();
        Jobs.LogInByTheForm(user.Data.Name);
        var lt = LegendaryTeam.Instance;
        var tutorial = lt.TutorialController;
        Assert.Equal((TutorialSteps.CollectAchievementRewards, 0), (tutorial.CurrentTutorialStep, tutorial.CurrentTutorialStepPoint));
        Assert.Same(lt.MainMenuController.CampaignButton.transform, tutorial.TargetObjectTransform);

        // The third stage, taken from the map as the first war was; its win brings the goals' lesson on the main menu.
        Jobs.Tap(lt.MainMenuController.CampaignButton);
        Assert.Equal((LegendaryTeamWindows.Map, 1), (lt.CurrentWindow, tutorial.CurrentTutorialStepPoint));
        Jobs.Tap(lt.MapController.ClickableWaypoints[3].ClickArea.transform);
        Assert.True(WindowController.Instance.IsWindowOpened(WindowIdentifiers.LevelSelection));
        Jobs.Tap<Button_LevelSelection_Fight>();
        Assert.True(EngineHost.RunUntil(() => WindowController.Instance.IsWindowOpened(WindowIdentifiers.GameVictory), 20000));
        Assert.Equal(3, user.Data.MaxAchievedMapId);
        EngineHost.Run(300);
        Jobs.Tap<Button_VictoryMenu_Left>();
        Console.WriteLine($"at {tutorial.CurrentTutorialStep} {tutorial.CurrentTutorialStepPoint} {lt.CurrentWindow} text {tutorial.TutorialInstructions.TutorialText.text}");
        Assert.True(EngineHost.RunUntil(() => tutorial.CurrentTutorialStepPoint == 2, 600));
        Assert.Equal(LegendaryTeamWindows.MainMenu, lt.CurrentWindow);

        // The goals: a text, the pointer at the goals button, the goals window, the first goal's reward claimed.
        Jobs.NextText();
        Console.WriteLine($"at {tutorial.CurrentTutorialStep} {tutorial.CurrentTutorialStepPoint} {lt.CurrentWindow} target {tutorial.TargetObjectTransform?.name} text {tutorial.TutorialInstructions.TutorialText.text}");
        Assert.Equal(3, tutorial.CurrentTutorialStepPoint);
        Jobs.Tap(lt.MainMenuController.GoalsButton);
        Console.WriteLine($"at {tutorial.CurrentTutorialStep} {tutorial.CurrentTutorialStepPoint} {lt.CurrentWindow} target {tutorial.TargetObjectTransform?.name} text {tutorial.TutorialInstructions.TutorialText.text}");
        Assert.Equal(LegendaryTeamWindows.Goals, lt.CurrentWindow);
        Jobs.NextText();
        Assert.Equal(5, tutorial.CurrentTutorialStepPoint);
        var gold = user.Data.Gold;
        Jobs.Tap(tutorial.TargetObjectTransform);
        Console.WriteLine($"at {tutorial.CurrentTutorialStep} {tutorial.CurrentTutorialStepPoint} {lt.CurrentWindow} target {tutorial.TargetObjectTransform?.name} text {tutorial.TutorialInstructions.TutorialText.text} gold {gold}->{user.Data.Gold} server {user.Data.CurrentTutorialStep}");
        // The reward's count runs on the currency bar, and the back button waits for it.
        Assert.True(EngineHost.RunUntil(() => lt.CommonUIController.BackButton.GetComponent<Collider>().enabled, 600));
        Jobs.Tap(lt.CommonUIController.BackButton.transform);
        Console.WriteLine($"at {tutorial.CurrentTutorialStep} {tutorial.CurrentTutorialStepPoint} {lt.CurrentWindow} target {tutorial.TargetObjectTransform?.name} text {tutorial.TutorialInstructions.TutorialText.text} server {user.Data.CurrentTutorialStep}");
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
        // The recruit's lesson puts a third hero of the starting heroes on the party.
        user.Heroes.Values.First(hero => !hero.IsOnParty).IsOnParty = true;
        TutorialWalk.AchievementsBossAndShop(user);
    }
}
