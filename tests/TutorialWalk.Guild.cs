// The tutorial's guild, done-for-now, arena and item upgrade lessons (steps 14-17), from a restart at step 14 to step 18 on the server.
using System.Linq;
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
    /// Steps 14-17, from a restart with the server at step 14 and stage 8 the furthest won (three heroes on the party), to
    /// the server at step 18. On the way the server is given stage 14 as the furthest won before the second restart.
    /// </summary>
    public static void GuildArenaAndUpgrade(ServerUser user)
    {
        Assert.Equal((byte)TutorialSteps.GuildUnlocked, user.Data.CurrentTutorialStep);
        GuildStartAgain(user);
        var lt = LegendaryTeam.Instance;
        var tutorial = lt.TutorialController;
        var windows = WindowController.Instance;
        Assert.Equal((TutorialSteps.GuildUnlocked, 0), (tutorial.CurrentTutorialStep, tutorial.CurrentTutorialStepPoint));

        // The guild lesson waits for stage 9 won; back at the main menu, a text and the question whether to join a guild: no.
        GuildWinStage(9);
        Assert.True(EngineHost.RunUntil(() => tutorial.TutorialInstructions.TutorialText.text == Loc.Tutorial_Guild_1, 600));
        Jobs.NextText();
        Assert.Equal(InformationScreenTypes.Confirmation, lt.InformationScreenController.CurrentScreen);
        Jobs.Tap(lt.InformationScreenController.ButtonRight);
        Assert.True(EngineHost.RunUntil(() => tutorial.TutorialInstructions.TutorialText.text == Loc.Tutorial_Guild_3, 600));
        Jobs.NextText();
        // The pointer at the guild button; the guild window, closed.
        Assert.Same(lt.MainMenuController.GuildButton.transform, tutorial.TargetObjectTransform);
        Jobs.Tap(tutorial.TargetObjectTransform);
        Assert.True(windows.IsWindowOpened(WindowIdentifiers.Guild));
        Jobs.Tap(windows.CloseButtonTransform);
        Assert.True(EngineHost.RunUntil(() => user.Data.CurrentTutorialStep == (byte)TutorialSteps.DoneForV1, 600));

        // Done for now: the lesson waits for stage 10 won (10 % MapMaximumNumberOfMaps, 25 in the data, is 10); back at the
        // main menu, the arena's unlock banner with its go-to-arena button marked.
        GuildWinStage(10);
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
        user.Data.MaxAchievedMapId = 14;
        GuildStartAgain(user);
        lt = LegendaryTeam.Instance;
        tutorial = lt.TutorialController;
        windows = WindowController.Instance;
        Assert.Equal((TutorialSteps.UpgradeAnItem, 0), (tutorial.CurrentTutorialStep, tutorial.CurrentTutorialStepPoint));
        GuildWinStage(15);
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

    /// <summary>The program started again: to the main menu by the log-in form, or by the device's saved log-in.</summary>
    static void GuildStartAgain(ServerUser user)
    {
        var lt = Jobs.StartAgain();
        if (!lt.MainMenuController.gameObject.activeInHierarchy)
            Jobs.LogInByTheForm(user.Data.Name);
        Assert.True(EngineHost.RunUntil(() => lt.IsUserDataEventListenedSuccessfully && lt.TutorialController != null && !lt.LoadingController.IsLoadingPanelOpened, 2000));
        EngineHost.Run(40);
    }

    /// <summary>
    /// From the main menu: the campaign button, the stage's flag, its fight, won (the achievements' progress screen
    /// continued when the stage moved one on), and the victory window's button back to the main menu.
    /// </summary>
    static void GuildWinStage(int stage)
    {
        var lt = LegendaryTeam.Instance;
        Jobs.Tap(lt.MainMenuController.CampaignButton);
        Assert.Equal(LegendaryTeamWindows.Map, lt.CurrentWindow);
        Jobs.Tap(lt.MapController.ClickableWaypoints[stage].ClickArea.transform);
        Assert.True(WindowController.Instance.IsWindowOpened(WindowIdentifiers.LevelSelection));
        Jobs.Tap<Button_LevelSelection_Fight>();
        Assert.True(EngineHost.RunUntil(() => WindowController.Instance.IsWindowOpened(WindowIdentifiers.GameVictory), 30000));
        Assert.Equal(stage, LegendaryTeam.Instance.UserData.MaxAchievedMapId);
        EngineHost.Run(300);
        if (lt.GameController.AchievementSliderScreenTransform.gameObject.activeInHierarchy)
            Jobs.Tap(Jobs.Find<Button_AchievementSliderScreen_Continue>(), 300);
        Jobs.Tap<Button_VictoryMenu_Left>();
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
        // The party that won stage 8: the new account's two heroes and the priest recruited at step 6, at level 5, the first
        // with a skill learnt.
        user.Heroes[(int)CharacterTypes.Priest] = new Hero(new ByteStream(ServerHost.Users.Data.StartingHeroes[(int)CharacterTypes.Priest].Serialize()));
        foreach (var hero in user.Heroes.Values)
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
