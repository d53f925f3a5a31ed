// The tutorial's segment from the boss lesson (step 10) through the second continent, the skill lesson and the second boss, to the guild step.
using System;
using System.Linq;
using Assets.Scripts.GUI.Window;
using LegendaryLibrary.Models.General;
using LegendaryServer;
using UnityEngine;
using Xunit;

static partial class TutorialWalk
{
    public static void BossContinentAndSkill(ServerUser user)
    {
        Assert.Equal((byte)TutorialSteps.GiveBossInformation, user.Data.CurrentTutorialStep);
        Assert.Equal(4, user.Data.MaxAchievedMapId);
        foreach (var hero in user.Heroes.Values.Where(hero => hero.IsOnParty && hero.Level < 3))
        {
            hero.Level = 3;
            hero.Experience = 0;
            hero.UnspentSkillPoints = (hero.Level - 1) / 2 + 1 - hero.SpentSkillPoints.Values.Sum();
        }
        var lt = Jobs.StartAgain();
        Jobs.LogInByTheForm(user.Data.Name);
        lt = LegendaryTeam.Instance;
        var tutorial = lt.TutorialController;
        Console.WriteLine($"step {tutorial.CurrentTutorialStep} point {tutorial.CurrentTutorialStepPoint} text '{tutorial.TutorialInstructions.TutorialText.text}' window {lt.CurrentWindow}");
        Jobs.NextText();
        Assert.True(EngineHost.RunUntil(() => tutorial.CurrentTutorialStep == TutorialSteps.WaitForSecondContinentUnlocked, 600));
        Assert.Equal((byte)TutorialSteps.WaitForSecondContinentUnlocked, user.Data.CurrentTutorialStep);
        Console.WriteLine($"step {tutorial.CurrentTutorialStep} point {tutorial.CurrentTutorialStepPoint} text '{tutorial.TutorialInstructions.TutorialText.text}' window {lt.CurrentWindow}");
        Jobs.NextText();
        Console.WriteLine($"step {tutorial.CurrentTutorialStep} point {tutorial.CurrentTutorialStepPoint} text '{tutorial.TutorialInstructions.TutorialText.text}' window {lt.CurrentWindow}");
        Jobs.Tap(lt.MainMenuController.CampaignButton);
        Assert.Equal(LegendaryTeamWindows.Map, lt.CurrentWindow);
        var flag = lt.MapController.GetComponentsInChildren<Button_Map_ClickableWaypoint>(true).First(waypoint => waypoint.StageId == 5);
        Console.WriteLine($"flag active {flag.gameObject.activeInHierarchy}");
        Jobs.Tap(flag.ClickArea.transform);
        Assert.True(WindowController.Instance.IsWindowOpened(WindowIdentifiers.LevelSelection));
        Jobs.Tap<Button_LevelSelection_Fight>();
        Assert.True(EngineHost.RunUntil(() => WindowController.Instance.IsWindowOpened(WindowIdentifiers.GameVictory), 20000));
        Assert.Equal(5, user.Data.MaxAchievedMapId);
        EngineHost.Run(300);
        Jobs.Tap<Button_VictoryMenu_Left>();
        Console.WriteLine($"step {tutorial.CurrentTutorialStep} point {tutorial.CurrentTutorialStepPoint} text '{tutorial.TutorialInstructions.TutorialText.text}' window {lt.CurrentWindow} server {user.Data.CurrentTutorialStep}");
        foreach (var hero in user.Heroes.Values) Console.WriteLine($"hero {hero.CharacterId} level {hero.Level} exp {hero.Experience} unspent {hero.UnspentSkillPoints} spent {string.Join(",", hero.SpentSkillPoints)} party {hero.IsOnParty}");
        EngineHost.Run(200);
        Assert.True(WindowController.Instance.IsWindowOpened(WindowIdentifiers.ConvertAccountAndShowBannersCommonBanners));
        Jobs.Tap(Jobs.Find<ShowCommonBannersController>().ButtonCancelClicked.transform, 100);
        Console.WriteLine($"step {tutorial.CurrentTutorialStep} point {tutorial.CurrentTutorialStepPoint} text '{tutorial.TutorialInstructions.TutorialText.text}' window {lt.CurrentWindow} server {user.Data.CurrentTutorialStep} mode {lt.GameController.CurrentBattleMode} child {WindowController.Instance.CurrentWindowIdentifier}");
        Console.WriteLine($"step {tutorial.CurrentTutorialStep} point {tutorial.CurrentTutorialStepPoint} text '{tutorial.TutorialInstructions.TutorialText.text}' window {lt.CurrentWindow} server {user.Data.CurrentTutorialStep} mode {lt.GameController.CurrentBattleMode} child {WindowController.Instance.CurrentWindowIdentifier}");
        Jobs.NextText();
        Console.WriteLine($"step {tutorial.CurrentTutorialStep} point {tutorial.CurrentTutorialStepPoint} target {tutorial.TargetObjectTransform?.name} active {tutorial.TargetObjectTransform?.gameObject.activeInHierarchy}");
        Jobs.Tap(tutorial.TargetObjectTransform);
        Console.WriteLine($"step {tutorial.CurrentTutorialStep} point {tutorial.CurrentTutorialStepPoint} text '{tutorial.TutorialInstructions.TutorialText.text}' child {WindowController.Instance.CurrentWindowIdentifier}");
        for (var i = 0; i < 24; i++)
        {
            Console.WriteLine($"step {tutorial.CurrentTutorialStep} point {tutorial.CurrentTutorialStepPoint} text '{tutorial.TutorialInstructions.TutorialText.text}' {tutorial.TutorialInstructions.gameObject.activeInHierarchy} child {WindowController.Instance.CurrentWindowIdentifier} window {lt.CurrentWindow} target {tutorial.TargetObjectTransform?.name} {tutorial.TargetObjectTransform?.gameObject.activeInHierarchy} pointer {tutorial.PointerSprite.gameObject.activeInHierarchy} server {user.Data.CurrentTutorialStep}");
            var sv = lt.MainMenuController.MainMenuScrollView;
            Console.WriteLine($"L {lt.transform.InverseTransformPoint(sv.ScrollLeft.position)} R {lt.transform.InverseTransformPoint(sv.ScrollRight.position)} S {lt.transform.InverseTransformPoint(lt.MainMenuController.SkillsButton.transform.position)} drag {tutorial.DragSprite.gameObject.activeInHierarchy} skills {lt.MainMenuController.SkillsButton.gameObject.activeInHierarchy} {lt.MainMenuController.SkillsButton.IsActive}");
            for (var t = sv.ScrollLeft; t != null; t = t.parent) Console.Write($" {t.name}:{t.localPosition}:{t.localScale}");
            Console.WriteLine();
            for (var t = lt.MainMenuController.SkillsButton.transform; t != null; t = t.parent) Console.Write($" {t.name}:{t.localPosition}:{t.localScale}");
            Console.WriteLine();
            if (tutorial.TutorialInstructions.gameObject.activeInHierarchy) Jobs.NextText();
            else Jobs.Tap(tutorial.TargetObjectTransform, 200);
        }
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
        user.Heroes[2].IsOnParty = true; // the recruited third hero
        foreach (var hero in user.Heroes.Values) Console.WriteLine($"start hero {hero.CharacterId} level {hero.Level} exp {hero.Experience} unspent {hero.UnspentSkillPoints} spent {string.Join(",", hero.SpentSkillPoints)} party {hero.IsOnParty}");
        Console.WriteLine("characters " + string.Join(",", ServerHost.Users.Data.Settings.Characters.Keys));
        Console.WriteLine("exp table " + string.Join(",", ServerHost.Users.Data.Settings.ExperienceTable.Take(10)));
        Console.WriteLine("stage exp " + string.Join(",", ServerHost.Users.Data.Stages.Take(10).Select(s => s.Key + ":" + s.Value.BaseExperienceReward)));
        TutorialWalk.BossContinentAndSkill(user);
    }
}
