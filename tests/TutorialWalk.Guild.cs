// The tutorial's guild, done-for-now, arena and item upgrade lessons (steps 14-17), from a restart at step 14 to step 18 on the server.
using System.Linq;
using Assets.Scripts.GUI.Window;
using LegendaryLibrary;
using LegendaryLibrary.Models.General;
using LegendaryServer;
using UnityEngine;
using Xunit;

static partial class TutorialWalk
{
    public static void GuildArenaAndUpgrade(ServerUser user)
    {
        Assert.Equal((byte)TutorialSteps.GuildUnlocked, user.Data.CurrentTutorialStep);
        GuildStartAgain(user);
        var lt = LegendaryTeam.Instance;
        var tutorial = lt.TutorialController;
        Assert.Equal((TutorialSteps.GuildUnlocked, 0), (tutorial.CurrentTutorialStep, tutorial.CurrentTutorialStepPoint));

        // The guild lesson waits for stage 9 won.
        // The guild lesson waits for stage 9 won; back at the main menu, a text and the question whether to join a guild: no.
        GuildWinStage(9);
        Assert.True(EngineHost.RunUntil(() => tutorial.TutorialInstructions.TutorialText.text == Loc.Tutorial_Guild_1, 600));
        Jobs.NextText();
        Assert.Equal(InformationScreenTypes.Confirmation, lt.InformationScreenController.CurrentScreen);
        Jobs.Tap(lt.InformationScreenController.ButtonRight);
        Assert.True(EngineHost.RunUntil(() => tutorial.TutorialInstructions.TutorialText.text == Loc.Tutorial_Guild_3, 600));
        Jobs.NextText();
        GuildDump("guild marked");
        // The pointer at the guild button; the guild window, closed.
        Assert.Same(lt.MainMenuController.GuildButton.transform, tutorial.TargetObjectTransform);
        Jobs.Tap(tutorial.TargetObjectTransform);
        Assert.True(WindowController.Instance.IsWindowOpened(WindowIdentifiers.Guild));
        Jobs.Tap(WindowController.Instance.CloseButtonTransform);
        Assert.True(EngineHost.RunUntil(() => user.Data.CurrentTutorialStep == (byte)TutorialSteps.DoneForV1, 600));
        GuildDump("done for v1");

        // Done for now: the lesson waits for stage 10 won (the map's tenth of 25); back at the main menu, the arena's unlock banner.
        GuildWinStage(10);
        Assert.Equal((byte)TutorialSteps.ArenaUnlocked, user.Data.CurrentTutorialStep);
        var windows = WindowController.Instance;
        Assert.True(EngineHost.RunUntil(() => windows.IsWindowOpened(WindowIdentifiers.ConvertAccountAndShowBannersCommonBanners), 600));
        GuildDump("banner");
        Assert.True(EngineHost.RunUntil(() => tutorial.IsMarking && tutorial.TargetObjectTransform.name == "GoToArenaButton", 200));
        Jobs.Tap(tutorial.TargetObjectTransform);
        GuildDump("arena marked");
        Jobs.Tap(tutorial.TargetObjectTransform);
        GuildDump("fight menu");
        Jobs.Tap(windows.GetWindowData(WindowIdentifiers.EnterFightButtonCollection).WindowTransform.GetComponentsInChildren<Assets.Scripts.GUI.MainMenu.Button_MainMenu_OpenChildWindow>().First(button => button.TargetWindow == WindowIdentifiers.MapArenaSelection));
        GuildDump("arena selection");
        Jobs.Tap(windows.CloseButtonTransform);
        Assert.True(EngineHost.RunUntil(() => user.Data.CurrentTutorialStep == (byte)TutorialSteps.UpgradeAnItem, 600));
        GuildDump("upgrade");

        // The item upgrade lesson waits for stage 15 won: the player has played on to stage 14 when the program starts again.
        user.Data.MaxAchievedMapId = 14;
        GuildStartAgain(user);
        lt = LegendaryTeam.Instance;
        tutorial = lt.TutorialController;
        Assert.Equal((TutorialSteps.UpgradeAnItem, 0), (tutorial.CurrentTutorialStep, tutorial.CurrentTutorialStepPoint));
        GuildWinStage(15);
        EngineHost.Run(300);
        GuildDump("after 15");
        Jobs.NextText();
        Assert.Same(lt.MainMenuController.UpgradeItemButton.transform, tutorial.TargetObjectTransform);
        Jobs.Tap(tutorial.TargetObjectTransform);
        GuildDump("upgrade window");
        Jobs.NextText();
        GuildDump("select item");
        Jobs.Tap(tutorial.TargetObjectTransform);
        GuildDump("picker");
        Jobs.NextText();
        GuildDump("after picker text");
        Jobs.NextText();
        GuildDump("after picker text2");
    }

    static void GuildDump(string where)
    {
        var lt = LegendaryTeam.Instance;
        var t = lt.TutorialController;
        System.Console.WriteLine("## " + where + ": " + t.CurrentTutorialStep + "/" + t.CurrentTutorialStepPoint + " window=" + lt.CurrentWindow + " child=" + WindowController.Instance.CurrentWindowIdentifier
            + " text=" + (t.TutorialInstructions.gameObject.activeInHierarchy ? t.TutorialInstructions.TutorialText.text : "-") + " target=" + (t.IsMarking && t.TargetObjectTransform != null ? t.TargetObjectTransform.name : "-")
            + " server=" + ServerHost.Users.ById.Values.Select(u => u.Data.CurrentTutorialStep).Max());
    }

    /// <summary>The program started again: to the main menu by the log-in form, or by the device's saved log-in.</summary>
    static void GuildStartAgain(ServerUser user)
    {
        var lt = Jobs.StartAgain();
        if (!lt.MainMenuController.gameObject.activeInHierarchy)
            Jobs.LogInByTheForm(user.Data.Name);
        Assert.True(EngineHost.RunUntil(() => lt.IsUserDataEventListenedSuccessfully && lt.TutorialController != null && !lt.LoadingController.IsLoadingPanelOpened, 2000));
        EngineHost.Run(40);
    }

    /// <summary>From the main menu: the campaign button, the stage's flag, its fight, won, and the victory window's button back to the main menu.</summary>
    static void GuildWinStage(int stage)
    {
        var lt = LegendaryTeam.Instance;
        Jobs.Tap(lt.MainMenuController.CampaignButton);
        Assert.Equal(LegendaryTeamWindows.Map, lt.CurrentWindow);
        Jobs.Tap(lt.MapController.ClickableWaypoints[stage].ClickArea.transform);
        Assert.True(WindowController.Instance.IsWindowOpened(WindowIdentifiers.LevelSelection));
        Jobs.Tap<Button_LevelSelection_Fight>();
        Assert.True(EngineHost.RunUntil(() => WindowController.Instance.IsWindowOpened(WindowIdentifiers.GameVictory), 30000));
        EngineHost.Run(300);
        // A stage that moved an achievement on shows their progress first.
        if (lt.GameController.AchievementSliderScreenTransform.gameObject.activeInHierarchy)
            Jobs.Tap(Jobs.Find<Button_AchievementSliderScreen_Continue>(), 300);
        GuildDump("victory " + stage + " reward=" + lt.CommonUIController.RewardBoxScreen.IsRewardScreenOpened + " state=" + lt.GameController.VictoryScreenScript.VictoryScreenState + " left=" + string.Join(",", lt.transform.root.GetComponentsInChildren<Button_VictoryMenu_Left>(true).Select(b => b.gameObject.activeInHierarchy + "/" + b.transform.parent.name + "/" + b.transform.parent.gameObject.activeSelf)));
        Jobs.Tap<Button_VictoryMenu_Left>();
        GuildDump("after left");
        Assert.True(EngineHost.RunUntil(() => lt.CurrentWindow == LegendaryTeamWindows.MainMenu, 600));
    }
}

[Collection("Engine")]
public class TutorialWalkGuildTests
{
    [Fact]
    public void GuildArenaAndUpgrade()
    {
        Jobs.Boot();
        var user = ServerHost.Users.CreateAccount("guildwalker", PlatformTypes.StandAlone);
        user.Password = "secret1";
        // The party that stage 8 was won with: three heroes at level 5, the first with a skill learnt.
        foreach (var hero in user.Heroes.Values.Where(hero => hero.CharacterId <= 3))
        {
            hero.IsOnParty = true;
            hero.Level = 5;
            hero.UnspentSkillPoints = 3;
        }
        user.Heroes[1].SpentSkillPoints[1] = 1;
        user.Heroes[1].UnspentSkillPoints = 2;
        user.Data.CurrentTutorialStep = (byte)TutorialSteps.GuildUnlocked;
        user.Data.MaxAchievedMapId = 8;
        TutorialWalk.GuildArenaAndUpgrade(user);
    }
}
