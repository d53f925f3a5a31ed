// The tutorial's last steps: the normal campaign's end (the survival banner and a survival fight), the heroic and the
// legendary campaign's ends, to the tutorial's end; then a log-in again does not start it again.
using System;
using System.IO;
using System.Linq;
using Assets.Scripts.GUI.Window;
using LegendaryLibrary;
using LegendaryLibrary.Models.Documents.User;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Models.General.MapData;
using LegendaryServer;
using UnityEngine;
using Xunit;

static partial class TutorialWalk
{
    public static void ModesToTheEnd(ServerUser user)
    {
        Assert.Equal((byte)TutorialSteps.NormalModeComplete, user.Data.CurrentTutorialStep);
        // The normal campaign up to its 19th stage, and a party that wins the modes' last stages.
        user.Data.MaxAchievedMapId = 19;
        foreach (var hero in user.Heroes.Values) hero.Level = 30;
        Jobs.StartAgain();
        Jobs.LogInByTheForm(user.Data.Name);
        var lt = LegendaryTeam.Instance;
        var tutorial = lt.TutorialController;
        Console.WriteLine(tutorial.CurrentTutorialStep + " " + tutorial.CurrentTutorialStepPoint);
        Stage(MapModes.Normal, 20);
        // Back at the main menu, the survival's unlock banner; its survival button leads to the map's survival button.
        var windows = WindowController.Instance;
        Assert.True(EngineHost.RunUntil(() => windows.IsWindowOpened(WindowIdentifiers.ConvertAccountAndShowBannersCommonBanners), 600));
        EngineHost.Run(40);
        Assert.Equal("GoToSurvivalButton", tutorial.TargetObjectTransform.name);
        Jobs.Tap(tutorial.TargetObjectTransform);
        Assert.True(EngineHost.RunUntil(() => tutorial.CurrentTutorialStepPoint == 3, 600));
        Dump("map");
        Console.WriteLine("tween " + tutorial.PointerSprite.GetComponents<Assets.Plugins.Pixelplacement.iTween.iTween>().Length + " " + tutorial.PointerSprite.gameObject.activeInHierarchy+ " " + Assets.Plugins.Pixelplacement.iTween.iTween.tweens.Count);
        EngineHost.Run(40);
        Console.WriteLine("tween " + tutorial.PointerSprite.GetComponents<Assets.Plugins.Pixelplacement.iTween.iTween>().Length + " " + tutorial.PointerSprite.gameObject.activeInHierarchy + " " + Assets.Plugins.Pixelplacement.iTween.iTween.tweens.Count);
        Assert.Same(lt.MapController.SurvivalButton.transform, tutorial.TargetObjectTransform);
        Jobs.Tap(tutorial.TargetObjectTransform);
        Dump("survival");
    }

    // The map from the main menu, the difficulty, the stage's flag, the level window's fight button, the fight won, the
    // victory window's button back to the main menu.
    static void Stage(MapModes mode, int stage)
    {
        var lt = LegendaryTeam.Instance;
        Jobs.Tap(lt.MainMenuController.CampaignButton);
        Assert.Equal(LegendaryTeamWindows.Map, lt.CurrentWindow);
        Jobs.Tap<Button_MapDifficultySelection>();
        Jobs.Tap(lt.MapController.DifficultySelectionController.PveDifficultySelectionTransform.GetComponentsInChildren<Button_Map_SelectDifficulty>().First(button => button.DifficultyMode == mode));
        Jobs.Tap(lt.MapController.ClickableWaypoints[stage].ClickArea.transform);
        Assert.True(WindowController.Instance.IsWindowOpened(WindowIdentifiers.LevelSelection));
        Jobs.Tap<Button_LevelSelection_Fight>();
        var frames = 0;
        Assert.True(EngineHost.RunUntil(() => { frames++; return WindowController.Instance.IsWindowOpened(WindowIdentifiers.GameVictory); }, 30000));
        Console.WriteLine("fight frames " + frames);
        EngineHost.Run(300);
        Jobs.Tap<Button_VictoryMenu_Left>();
        Assert.True(EngineHost.RunUntil(() => lt.CurrentWindow == LegendaryTeamWindows.MainMenu, 600));
        EngineHost.Run(100);
    }

    static void Dump(string where)
    {
        var lt = LegendaryTeam.Instance;
        var tutorial = lt.TutorialController;
        Console.WriteLine("@@ " + where + ": " + tutorial.CurrentTutorialStep + " " + tutorial.CurrentTutorialStepPoint + " " + lt.CurrentWindow + " top " + WindowController.Instance.GetChildWindowOnTop() + " target " + (tutorial.TargetObjectTransform == null ? "-" : tutorial.TargetObjectTransform.name) + " text " + tutorial.TutorialInstructions.TutorialText.text + " server " + ServerHost.Users.ById.Values.Last().Data.CurrentTutorialStep);
    }
}

[Collection("Engine")]
public class TutorialWalkModesTests
{
    [Fact]
    public void ModesToTheEnd()
    {
        Jobs.Boot();
        var user = ServerHost.Users.CreateAccount("finisher", PlatformTypes.StandAlone);
        user.Password = "secret1";
        user.Data.CurrentTutorialStep = (byte)TutorialSteps.NormalModeComplete;
        user.Data.MaxAchievedMapId = 15;
        TutorialWalk.ModesToTheEnd(user);
    }
}
