// The tutorial's last steps: the normal campaign's end (the survival's unlock banner, survival's difficulty window, the
// completed campaign's banner and the heroic campaign's first stage), the heroic and the legendary campaign's ends, to the
// tutorial's end; then a log-in again does not start it again.
using System;
using System.Linq;
using Assets.Scripts.GUI.Window;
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
        foreach (var hero in user.Heroes.Values) hero.Level = 20;
        ModesStartAgain(user);
        var lt = LegendaryTeam.Instance;
        var tutorial = lt.TutorialController;
        Assert.Equal((TutorialSteps.NormalModeComplete, 0), (tutorial.CurrentTutorialStep, tutorial.CurrentTutorialStepPoint));
        ModesStage(MapModes.Normal, 20);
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
        user.Data.MaxAchievedMapId = 24;
        ModesStartAgain(user);
        lt = LegendaryTeam.Instance;
        tutorial = lt.TutorialController;
        windows = WindowController.Instance;
        Assert.Equal((TutorialSteps.NormalModeComplete, 6), (tutorial.CurrentTutorialStep, tutorial.CurrentTutorialStepPoint));
        ModesStage(MapModes.Normal, 25);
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
            user.Data.MaxAchievedMapId = 24;
            ModesStartAgain(user);
            lt = LegendaryTeam.Instance;
            tutorial = lt.TutorialController;
            windows = WindowController.Instance;
            Assert.Equal(step, tutorial.CurrentTutorialStep);
            ModesStage(mode, 25);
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

    // The map from the main menu, the difficulty, the stage's flag, the level window's fight button, the fight won, the
    // victory window's button back to the main menu.
    static void ModesStage(MapModes mode, int stage)
    {
        var lt = LegendaryTeam.Instance;
        Jobs.Tap(lt.MainMenuController.CampaignButton);
        Assert.Equal(LegendaryTeamWindows.Map, lt.CurrentWindow);
        Jobs.Tap<Button_MapDifficultySelection>();
        Jobs.Tap(lt.MapController.DifficultySelectionController.PveDifficultySelectionTransform.GetComponentsInChildren<Button_Map_SelectDifficulty>().First(button => button.DifficultyMode == mode));
        Jobs.Tap(lt.MapController.ClickableWaypoints[stage].ClickArea.transform);
        Assert.True(WindowController.Instance.IsWindowOpened(WindowIdentifiers.LevelSelection));
        Jobs.Tap<Button_LevelSelection_Fight>();
        Assert.True(EngineHost.RunUntil(() => WindowController.Instance.IsWindowOpened(WindowIdentifiers.GameVictory), 30000));
        EngineHost.Run(300);
        Jobs.Tap<Button_VictoryMenu_Left>();
        Assert.True(EngineHost.RunUntil(() => lt.CurrentWindow == LegendaryTeamWindows.MainMenu, 600));
        EngineHost.Run(100);
    }

    // The program started again: with the device's saved log-in it goes to the main menu by itself, else by the log-in form.
    static void ModesStartAgain(ServerUser user)
    {
        var lt = Jobs.StartAgain();
        if (!PlayerPrefs.HasKey("accesstoken.json")) Jobs.LogInByTheForm(user.Data.Name);
        else Assert.True(EngineHost.RunUntil(() => lt.IsUserDataEventListenedSuccessfully && lt.MainMenuController.gameObject.activeInHierarchy && !lt.LoadingController.IsLoadingPanelOpened, 2000));
        EngineHost.Run(40);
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
