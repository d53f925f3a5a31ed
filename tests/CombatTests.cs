// The fight's jobs, from the start (issues 19, 20, 21): a stage taken from the map, a survival fight, an arena match and
// auto attack, each to its end screen; then the fight's rules.
using System;
using System.IO;
using System.Linq;
using Assets.Scripts.GUI.Game;
using Assets.Scripts.GUI.Window;
using LegendaryLibrary;
using LegendaryLibrary.Models.Documents.User;
using LegendaryLibrary.Models.General.MapData;
using LegendaryServer;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class CombatTests
{
    // A user whose heroes are the shipped ones (Resources/Heroes: the gladiator and the paladin in the party), logged in to the main menu.
    static ServerUser LogIn(Action<ServerUser> setUp = null)
    {
        var heroes = new ByteStream(File.ReadAllBytes(Path.Combine(Program.AssetsFolder, "Resources", "Heroes.bytes")), true);
        return Jobs.LogIn("fighter", user =>
        {
            user.Heroes = Hero.DeserializeDictionary(heroes);
            if (setUp != null) setUp(user);
        });
    }

    // The map from the main menu, the normal difficulty, the stage's flag, the level window's fight button.
    static GameController StageFromTheMap(int stage)
    {
        var lt = LegendaryTeam.Instance;
        Jobs.Tap(lt.MainMenuController.CampaignButton);
        Jobs.Tap<Button_MapDifficultySelection>();
        Jobs.Tap(lt.MapController.DifficultySelectionController.PveDifficultySelectionTransform.GetComponentsInChildren<Button_Map_SelectDifficulty>().First(button => button.DifficultyMode == MapModes.Normal));
        Jobs.Tap(lt.MapController.ClickableWaypoints[stage].ClickArea.transform);
        Assert.True(WindowController.Instance.IsWindowOpened(WindowIdentifiers.LevelSelection));
        Jobs.Tap<Button_LevelSelection_Fight>();
        Assert.True(EngineHost.RunUntil(() => lt.CurrentWindow == LegendaryTeamWindows.Game && lt.GameController.CurrentGameMode == GameModes.GameCycle, 2000));
        return lt.GameController;
    }

    static ServerUser Fighter() { return ServerHost.Users.FindByName("fighter"); }

    static bool Ended()
    {
        return WindowController.Instance.IsWindowOpened(WindowIdentifiers.GameVictory) || WindowController.Instance.IsWindowOpened(WindowIdentifiers.DownloadConsole);
    }

    [Fact]
    public void StageTakenFromTheMapIsWon()
    {
        var user = LogIn();
        var energy = user.Data.Energy;
        var game = StageFromTheMap(1);
        Assert.True(EngineHost.RunUntil(Ended, 20000));
        Assert.True(WindowController.Instance.IsWindowOpened(WindowIdentifiers.GameVictory));
        Assert.True(game.StageFinalResult);
        var lt = LegendaryTeam.Instance;
        Assert.Equal((1, 1), (user.Data.MaxAchievedMapId, lt.UserData.MaxAchievedMapId));
        Assert.Equal(energy - lt.GameServerConstants.HeroEnergyDeductionAmount, user.Data.Energy);
    }

    // Auto attack hands the party to the AI, which also casts the heroes' skills, and the stage is fought to its end.
    [Fact]
    public void AutoAttackFightsTheStageToItsEnd()
    {
        LogIn();
        var game = StageFromTheMap(1);
        Jobs.Tap<Button_Game_AutoAttack>();
        Assert.True(game.IsAutoAttackEnabled);
        Assert.True(EngineHost.RunUntil(Ended, 20000));
        Assert.True(game.StageFinalResult);
        Assert.NotEmpty(game.UsedSkills);
    }

    // Survival from the map's fight menu (open past stage 20): the waves come until the party falls, and the server keeps the waves reached.
    [Fact]
    public void SurvivalIsFoughtToItsEnd()
    {
        var user = LogIn(u => { u.Data.MaxAchievedMapId = 20; u.Data.LastPlayedMapMode = MapModes.Normal; });
        var lt = LegendaryTeam.Instance;
        Func<object> flag = () => typeof(LoadingController).GetField("_isProgressAnimationContinues", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(lt.LoadingController);
        Debug.Log("FL0 " + flag());
        Jobs.Tap(lt.MainMenuController.CampaignButton);
        Debug.Log("FL1 " + flag());
        Jobs.Tap<Button_Map_OpenMapContainerWindows>();
        Debug.Log("SV1 " + WindowController.Instance.IsWindowOpened(WindowIdentifiers.EnterFightButtonCollection) + " big=" + lt.LoadingController.BigLoadingScreenTransform.gameObject.activeInHierarchy + " act=" + Jobs.Find<Button_Map_StartSurvivalFromScrollMenu>().IsActive + " on=" + Jobs.Find<Button_Map_StartSurvivalFromScrollMenu>().gameObject.activeInHierarchy + " max=" + lt.UserData.MaxAchievedMapId + " map=" + lt.MapController.gameObject.activeInHierarchy);
        Jobs.Tap<Button_Map_StartSurvivalFromScrollMenu>();
        Debug.Log("SV2 " + lt.Game.CurrentBattleMode + " " + lt.MapController.SelectedStageId25 + " " + WindowController.Instance.CurrentWindowIdentifier + " " + lt.MapController.DifficultySelectionController.EternalDifficultySelectionTransform.gameObject.activeInHierarchy + " " + lt.CurrentWindow + " fight=" + WindowController.Instance.IsWindowOpened(WindowIdentifiers.EnterFightButtonCollection));
        Assert.True(WindowController.Instance.IsWindowOpened(WindowIdentifiers.EternalStatus));
        Debug.Log("FL2 " + flag());
        Jobs.Tap<Button_Map_SelectDifficulty>();
        for (int k = 0; k < 5; k++) { Debug.Log("SV3 " + lt.CurrentWindow + " " + lt.GameController.CurrentGameMode + " load=" + lt.LoadingController.IsLoadingPanelOpened + " win=" + WindowController.Instance.CurrentWindowIdentifier + " anim=" + lt.CommonUIController.EnergyPanelController.IsAnimationWorking + " srv=" + Fighter().PlayingMapId + " e=" + lt.UserData.Energy + " loaded=" + lt.CommonUIController.EnergyPanelController.IsAssetsLoaded + " bar=" + lt.LoadingController.ProgressBar.value + " p=" + lt.LoadingController.Progress + " anim=" + typeof(LoadingController).GetField("_isProgressAnimationContinues", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(lt.LoadingController) + " big=" + lt.LoadingController.BigLoadingScreenTransform.gameObject.activeInHierarchy + " act=" + lt.LoadingController.gameObject.activeInHierarchy + " cf=" + EternalController.CreatingFinished); EngineHost.Run(100); }
        Assert.True(EngineHost.RunUntil(() => lt.CurrentWindow == LegendaryTeamWindows.Game && lt.GameController.CurrentGameMode == GameModes.GameCycle, 2000));
        Debug.Log("ET " + EternalController.EternalEnemyDict.Count + " " + lt.EternalController.gameObject.activeInHierarchy + " " + lt.EternalController.transform.parent.name + " " + lt.EternalController.gameObject.activeSelf);
        Assert.Equal(BattleModes.Eternal, lt.GameController.CurrentBattleMode);
        Assert.True(EngineHost.RunUntil(Ended, 60000));
        Debug.Log("SURV " + lt.GameController.CurrentWaveNumber + " " + Time.time);
        EngineHost.Run(60);
        Assert.Equal(lt.GameController.CurrentWaveNumber, user.Data.MaxAchievedEternalFightWaves[MapModes.Normal]);
    }
}
