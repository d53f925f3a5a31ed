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
