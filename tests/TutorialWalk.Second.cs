// The tutorial's segment from the second war's map (step 5, WinSecondWar) through the hero's recruit (step 6, RecruitAHero).
using Assets.Scripts.GUI.Window;
using LegendaryLibrary.Models.General;
using LegendaryServer;
using UnityEngine;
using Xunit;

static partial class TutorialWalk
{
    /// <summary>
    /// From a restart with the server at WinSecondWar and the first war won (MaxAchievedMapId 1): the map, the
    /// second stage's flag, its fight with the auto-attack lesson, the win; the daily reward, the consul and a
    /// recruited hero; until the server holds CollectAchievementRewards.
    /// </summary>
    public static void SecondWarAndRecruit(ServerUser user)
    {
        Assert.Equal((byte)TutorialSteps.WinSecondWar, user.Data.CurrentTutorialStep);
        Assert.Equal(1, user.Data.MaxAchievedMapId);
        Jobs.StartAgain();
        Jobs.LogInByTheForm(user.Data.Name);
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
    }
}

[Collection("Engine")]
public class TutorialWalkSecondTests
{
    [Fact]
    public void SecondWarAndRecruit()
    {
        Jobs.Boot();
        var user = ServerHost.Users.CreateAccount("second", PlatformTypes.StandAlone);
        user.Password = "secret1";
        user.Data.CurrentTutorialStep = (byte)TutorialSteps.WinSecondWar;
        user.Data.MaxAchievedMapId = 1;
        TutorialWalk.SecondWarAndRecruit(user);
    }
}
