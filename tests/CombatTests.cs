// The fight's jobs, from the start (issues 19, 20, 21): a stage taken from the map, a survival fight, an arena match and
// auto attack, each to its end screen; then the fight's rules.
using System;
using System.IO;
using System.Linq;
using Assets.Scripts.GUI.Window;
using LegendaryLibrary;
using LegendaryLibrary.Models.Documents.User;
using LegendaryServer;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class CombatTests
{
    // A user whose party is the shipped one (Resources/Heroes), logged in to the main menu.
    static ServerUser LogIn()
    {
        var heroes = new ByteStream(File.ReadAllBytes(Path.Combine(Program.AssetsFolder, "Resources", "Heroes.bytes")), true);
        try { return Jobs.LogIn("fighter", user => user.Heroes = Hero.DeserializeDictionary(heroes)); }
        catch
        {
            var lt = LegendaryTeam.Instance;
            Debug.Log("LOGIN " + lt.IsUserDataEventListenedSuccessfully + " mm=" + lt.MainMenuController.gameObject.activeInHierarchy + " load=" + lt.LoadingController.IsLoadingPanelOpened + " cur=" + lt.CurrentWindow + " win=" + WindowController.Instance.CurrentWindowIdentifier + " ud=" + (lt.UserData != null) + " st=" + PhotonGameClient.Instance?.State);
            throw;
        }
    }

    // The map from the main menu, the normal difficulty from its fight menu, the stage's flag, the level window's fight button.
    static LegendaryTeam StageFromTheMap(int stage)
    {
        var lt = LegendaryTeam.Instance;
        Jobs.Tap(lt.MainMenuController.GetComponentsInChildren<Button_LegendaryTeam_OpenWindow>().First(button => button.TargetWindow == LegendaryTeamWindows.Map));
        Debug.Log("STEP 1");
        Jobs.Tap<Button_Map_OpenMapContainerWindows>();
        Debug.Log("STEP 2");
        Jobs.Tap<Button_MapDifficultySelection>();
        Debug.Log("STEP 3");
        Jobs.Tap<Button_Map_SelectDifficulty>();
        Debug.Log("STEP 4");
        Jobs.Tap(lt.MapController.ClickableWaypoints[stage].ClickArea.transform);
        Debug.Log("STEP 5");
        Assert.True(WindowController.Instance.IsWindowOpened(WindowIdentifiers.LevelSelection));
        Jobs.Tap<Button_LevelSelection_Fight>();
        Debug.Log("STEP 6");
        Assert.True(EngineHost.RunUntil(() => lt.GameController.CurrentGameMode == GameModes.GameCycle, 2000));
        return lt;
    }

    static ServerUser Fighter() { return ServerHost.Users.FindByName("fighter"); }

    [Fact]
    public void StageTakenFromTheMapIsFoughtToItsEnd()
    {
        var user = LogIn();
        var lt = StageFromTheMap(1);
        var game = lt.GameController;
        for (int k = 0; k < 6; k++)
        {
            EngineHost.Run(300);
            Debug.Log("S " + Fighter().Data.LastPlayedMapId + " e=" + lt.UserData.Energy + " lvl=" + WindowController.Instance.IsWindowOpened(WindowIdentifiers.LevelSelection) + " anim=" + lt.CommonUIController.EnergyPanelController.IsAnimationWorking + " load=" + lt.LoadingController.IsLoadingPanelOpened + " tr=" + typeof(Assets.Scripts.GUI.Map.MapController).GetField("_isInTransaction", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(lt.MapController) + " cur=" + WindowController.Instance.CurrentWindowIdentifier);
            Debug.Log("G " + game.gameObject.activeInHierarchy + " " + lt.CurrentWindow + " " + (game.MyTeam == null) + " " + (game.OtherTeam == null) + " " + game.CurrentBattleMode);
            if (game.MyTeam != null) Debug.Log("T " + Time.time + " wave " + game.CurrentWaveNumber + " mode " + game.CurrentGameMode + " | " + string.Join("; ", game.MyTeam.Concat(game.OtherTeam).Select(c => c.name + " " + c.CurrentStatus + " " + c.CurrentHealth + " " + c.CharacterTransform.localPosition + " t=" + (c.CurrentTargetBehaviour == null ? "-" : c.CurrentTargetBehaviour.name))));
        }
        Assert.True(EngineHost.RunUntil(() => WindowController.Instance.IsWindowOpened(WindowIdentifiers.GameVictory) || WindowController.Instance.IsWindowOpened(WindowIdentifiers.DownloadConsole), 2000));
        Debug.Log("END " + game.StageFinalResult + " " + Time.time + " " + game.MyTeam.Count + " " + game.OtherTeam.Count);
    }
}
