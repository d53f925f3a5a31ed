// The tutorial's run from the boss lesson (step 10) through the second continent, the skill lesson and the second boss, to the guild step.
using System.Linq;
using Assets.Scripts.GUI.Window;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Models.General.CharacterData;
using LegendaryServer;
using UnityEngine;
using Xunit;

static partial class TutorialWalk
{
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
        user.Data.MaxAchievedMapId = 7;
        lt = StartAgain(user);
        Assert.True(EngineHost.RunUntil(() => lt.TutorialController.CurrentTutorialStep == TutorialSteps.WaitForSecondBossFight && lt.TutorialController.CurrentTutorialStepPoint == 1, 600));
        WinStage(lt, 8);
        Assert.Equal((byte)TutorialSteps.GuildUnlocked, user.Data.CurrentTutorialStep);
        Assert.Equal(TutorialSteps.GuildUnlocked, lt.TutorialController.CurrentTutorialStep);
    }

    // The program started again: a device that keeps its log-in goes to the main menu by itself, another logs in by the form.
    static LegendaryTeam StartAgain(ServerUser user)
    {
        var lt = Jobs.StartAgain();
        Assert.True(EngineHost.RunUntil(() => Jobs.Find<Button_AuthorizationMenu_OpenLoginMenu>().gameObject.activeInHierarchy || lt.IsUserDataEventListenedSuccessfully, 2000));
        if (lt.IsUserDataEventListenedSuccessfully)
            Assert.True(EngineHost.RunUntil(() => lt.MainMenuController.gameObject.activeInHierarchy && !lt.LoadingController.IsLoadingPanelOpened, 2000));
        else
            Jobs.LogInByTheForm(user.Data.Name);
        return lt;
    }

    // The campaign button, the stage's flag, the fight, won, and the victory window's button back to the main menu.
    static void WinStage(LegendaryTeam lt, int stage)
    {
        Jobs.Tap(lt.MainMenuController.CampaignButton);
        Assert.Equal(LegendaryTeamWindows.Map, lt.CurrentWindow);
        Jobs.Tap(lt.MapController.ClickableWaypoints[stage].ClickArea.transform);
        Assert.True(WindowController.Instance.IsWindowOpened(WindowIdentifiers.LevelSelection));
        Jobs.Tap<Button_LevelSelection_Fight>();
        // Auto attack (the second war's lesson), on for the fight if the device has it off.
        Assert.True(EngineHost.RunUntil(() => lt.GameController.AutoAttackButtonTransform.gameObject.activeInHierarchy, 2000));
        if (!lt.GameController.IsAutoAttackEnabled) Jobs.Tap(lt.GameController.AutoAttackButtonTransform);
        Assert.True(EngineHost.RunUntil(() => WindowController.Instance.IsWindowOpened(WindowIdentifiers.GameVictory), 20000));
        Assert.Equal(stage, lt.UserData.MaxAchievedMapId);
        EngineHost.Run(300);
        Jobs.Tap<Button_VictoryMenu_Left>();
        Assert.True(EngineHost.RunUntil(() => lt.CurrentWindow == LegendaryTeamWindows.MainMenu, 600));
    }
}

[Collection("Engine")]
public class TutorialWalkContinentTests
{
    [Fact]
    public void BossContinentAndSkill_FromTheBossLessonToTheGuildStep()
    {
        Jobs.Boot();
        var user = ServerHost.Users.CreateAccount("Continent", PlatformTypes.StandAlone);
        user.Password = "secret1";
        user.Data.CurrentTutorialStep = (byte)TutorialSteps.GiveBossInformation;
        user.Data.MaxAchievedMapId = 4;
        // The hero recruited at the consul (step 6), as the server adds it.
        var priest = ServerHost.Users.Data.Settings.Characters[(int)CharacterTypes.Priest];
        user.Heroes.Add(priest.CharacterId, new LegendaryLibrary.Models.Documents.User.Hero(priest, priest.Name) { IsOnParty = true });
        TutorialWalk.BossContinentAndSkill(user);
    }
}
