// The tutorial's segment from the second war's map (step 5, WinSecondWar) through the hero's recruit (step 6, RecruitAHero).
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
    /// From the main menu at WinSecondWar with the first war won (MaxAchievedMapId 1): the map, the
    /// second stage's flag, its fight with the auto-attack lesson, the win; the daily reward, the consul and a
    /// recruited hero; until the server holds CollectAchievementRewards.
    /// </summary>
    public static void SecondWarAndRecruit(ServerUser user)
    {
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

        // The daily reward: a text, the pointer at its button, the window, its collect button.
        Assert.True(EngineHost.RunUntil(() => tutorial.TutorialInstructions.TutorialText.text == Loc.Tutorial_GiveBasicMapInfo_0, 600));
        Jobs.NextText();
        Assert.Same(lt.MainMenuController.OpenDailyRewardWindowButton.transform, tutorial.TargetObjectTransform);
        Jobs.Tap(tutorial.TargetObjectTransform);
        Assert.True(WindowController.Instance.IsWindowOpened(WindowIdentifiers.MainMenuDailyRewards));
        Assert.NotNull(tutorial.TargetObjectTransform.GetComponent<Button_DailyReward_Collect>());
        Jobs.Tap(tutorial.TargetObjectTransform);
        Assert.Equal(100, user.Data.Gold);

        // The consul: a text, the pointer at its button, a text, another hero (one the party lacks) brought to the middle, a
        // text, the pointer at it, its information window, the recruit button; a text, back to the main menu.
        Assert.Equal(Loc.Tutorial_RecruitAHero_1, tutorial.TutorialInstructions.TutorialText.text);
        Jobs.NextText();
        Assert.Same(lt.MainMenuController.ConsulButton.transform, tutorial.TargetObjectTransform);
        Jobs.Tap(tutorial.TargetObjectTransform);
        Assert.Equal(LegendaryTeamWindows.Consul, lt.CurrentWindow);
        Assert.True(EngineHost.RunUntil(() => tutorial.TutorialInstructions.TutorialText.text == Loc.Tutorial_RecruitAHero_2, 600));
        Jobs.NextText();
        var priest = lt.ConsulController.CharacterTransformList.Single(figure => figure.GetComponent<Consul_Character_Script>().CharacterIndex == (int)CharacterTypes.Priest);
        Jobs.Tap(priest);
        Assert.True(EngineHost.RunUntil(() => tutorial.TutorialInstructions.TutorialText.text == Loc.Tutorial_RecruitAHero_3, 600));
        Jobs.NextText();
        Assert.Same(priest, tutorial.TargetObjectTransform);
        Jobs.Tap(priest);
        Assert.True(WindowController.Instance.IsWindowOpened(WindowIdentifiers.ConsulCharacterInformation));
        Assert.NotNull(tutorial.TargetObjectTransform.GetComponent<Button_CharacterInformation_Left>());
        Jobs.Tap(tutorial.TargetObjectTransform);
        Assert.True(user.Heroes[(int)CharacterTypes.Priest].IsOnParty);
        Assert.True(EngineHost.RunUntil(() => tutorial.TutorialInstructions.TutorialText.text == Loc.Tutorial_RecruitAHero_4, 600));
        Jobs.NextText();
        Assert.Equal((byte)TutorialSteps.CollectAchievementRewards, user.Data.CurrentTutorialStep);
        Jobs.Tap(lt.CommonUIController.BackButton.transform);
        Assert.True(EngineHost.RunUntil(() => tutorial.CurrentTutorialStep == TutorialSteps.CollectAchievementRewards, 600));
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
        Jobs.StartAgain();
        Jobs.LogInByTheForm(user.Data.Name);
        TutorialWalk.SecondWarAndRecruit(user);
    }
}
