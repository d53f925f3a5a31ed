// Offline play: a logged-in user whose connection drops goes offline by the button, plays on the cached account, and comes back online.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Scripts.GUI.Window;
using ExitGames.Client.Photon;
using LegendaryLibrary;
using LegendaryLibrary.Models.Documents.User;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Models.General.CharacterData;
using LegendaryLibrary.Models.General.MapData;
using LegendaryLibrary.Models.General.OfflineChanges;
using LegendaryServer;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class OfflineTests : IDisposable
{
    public void Dispose()
    {
        PhotonServerRegistry.NetworkDown = false;
    }

    /// <summary>
    /// A user with the shipped heroes (the Gladiator and the Paladin on the party) logs in; once the account is cached and the
    /// menu's first requests are sent, the network drops; the user closes the connection message and takes the go-offline button.
    /// </summary>
    static ServerUser GoOffline(string name)
    {
        var user = Jobs.LogIn(name, setUp =>
        {
            setUp.Heroes = Hero.DeserializeDictionary(new ByteStream(File.ReadAllBytes(Path.Combine(Program.AssetsFolder, "Resources", "Heroes.bytes")), true));
            setUp.MapProgress.DropItems[1] = new List<int> { ServerHost.Users.Data.Items.Keys.First() };
        });
        var lt = LegendaryTeam.Instance;
        EngineHost.Run(400); // the account cached (2 s on the main menu), the notification setting sent (5 s)
        Assert.True(PlayerPrefs.HasKey("offlineaccount"));
        PhotonServerRegistry.NetworkDown = true;
        Assert.True(EngineHost.RunUntil(() => WindowController.Instance.IsWindowOpened(WindowIdentifiers.InformationScreen), 600));
        Jobs.Tap(lt.InformationScreenController.ButtonCenter);
        Assert.True(EngineHost.RunUntil(() => WindowController.Instance.IsWindowOpened(WindowIdentifiers.OnlineOfflineDiffirences), 200));
        Jobs.Tap<Button_Game_GoOffline>();
        Assert.True(EngineHost.RunUntil(() => lt.Game is OfflineMode && Program.BootDone() && lt.CommonUIController.ButtonGoOnline.activeInHierarchy, 600));
        return user;
    }

    /// <summary>The stage begun, and ended won with these heroes alive, as the fight's end reports it.</summary>
    static void WinStage(LegendaryTeam lt, int stageId, params int[] livingHeroes)
    {
        lt.MapController.SelectedStageDifficulty = MapModes.Normal;
        lt.MapController.SelectedStageId25 = stageId;
        lt.Game.BeginStage(MapModes.Normal, stageId);
        lt.Game.EndStage(true, livingHeroes, 0, new byte[0]);
    }

    /// <summary>
    /// Offline, the user takes stage 1 from the map and wins its fight (a new best score), goes back to the main menu and online
    /// by its button; the server then holds the best score and the stage as its furthest.
    /// </summary>
    [Fact]
    public void StageWonOfflineReachesTheServerOnceOnline()
    {
        var user = GoOffline("offline1");
        var lt = LegendaryTeam.Instance;

        Jobs.Tap(lt.MainMenuController.CampaignButton);
        Jobs.Tap<Button_MapDifficultySelection>();
        Jobs.Tap(lt.MapController.DifficultySelectionController.PveDifficultySelectionTransform.GetComponentsInChildren<Button_Map_SelectDifficulty>().First(button => button.DifficultyMode == MapModes.Normal));
        Jobs.Tap(lt.MapController.ClickableWaypoints[1].ClickArea.transform);
        Jobs.Tap<Button_LevelSelection_Fight>();
        Assert.True(EngineHost.RunUntil(() => WindowController.Instance.IsWindowOpened(WindowIdentifiers.GameVictory), 20000));
        Assert.False(lt.GameController.VictoryScreenScript.OnlineRankPanel.gameObject.activeInHierarchy);
        var best = lt.UserData.StageScores[1][MapModes.Normal];
        Assert.True(best > 0);
        Jobs.Tap<Button_VictoryMenu_Right>();
        Assert.True(EngineHost.RunUntil(() => lt.CommonUIController.ButtonGoOnline.activeInHierarchy, 600));
        Assert.False(user.Data.StageScores.ContainsKey(1));

        PhotonServerRegistry.NetworkDown = false;
        Jobs.Tap(lt.CommonUIController.ButtonGoOnline.GetComponent<Button_Game_GoOnline>());
        Assert.True(EngineHost.RunUntil(() => user.Data.StageScores.ContainsKey(1), 600));
        Assert.Equal(best, user.Data.StageScores[1][MapModes.Normal]);
        Assert.Equal((1, 1), (user.Data.MaxAchievedMapId, lt.UserData.MaxAchievedMapId)); // the stage won offline is the server's furthest too
        Assert.True(lt.Game is OnlineMode);
        Assert.True(EngineHost.RunUntil(() => lt.OfflineChanges.Count == 0, 200));
        Assert.Equal(user.Data.Energy, lt.UserData.Energy); // and an online stage begins
        Jobs.Tap(lt.MainMenuController.CampaignButton);
        Jobs.Tap(lt.MapController.ClickableWaypoints[2].ClickArea.transform);
        Jobs.Tap<Button_LevelSelection_Fight>();
        Assert.True(EngineHost.RunUntil(() => user.Data.LastPlayedMapId == 2 && lt.CurrentWindow == LegendaryTeamWindows.Game, 2000));
    }

    /// <summary>
    /// Offline, only a better score is a new record (one change, the cache saved with it), a lost
    /// stage changes nothing, a stage past the progress is refused; achievement progress is one
    /// change an achievement, with its points; what needs the server fails with the offline error
    /// and costs nothing.
    /// </summary>
    [Fact]
    public void OfflineKeepsOnlyNewRecordsAndRefusesWhatNeedsTheServer()
    {
        GoOffline("offline2");
        var lt = LegendaryTeam.Instance;
        var ended = new System.Collections.Generic.List<(bool won, int score, bool record)>();
        lt.Game.EndStageCompleted += (won, gold, drop, experience, score, record, time, waiting, tasks, box) => ended.Add((won, score, record));

        WinStage(lt, 1, 1);
        WinStage(lt, 1, 1, 3);
        WinStage(lt, 1, 3);
        lt.Game.BeginStage(MapModes.Normal, 1);
        lt.Game.EndStage(false, null, 0, new byte[0]);
        Assert.Equal(new[] { (true, 1, true), (true, 3, true), (true, 1, false), (false, 0, false) }, ended);
        var records = lt.OfflineChanges.OfType<OfflineMapNewRecordChange>().ToList();
        Assert.Equal(new[] { 1, 3 }, records.Select(change => change.Score));
        Assert.Equal(1, lt.UserData.MaxAchievedMapId);
        var cached = new UserData(new ByteStream(Convert.FromBase64String(PlayerPrefs.GetString("offlineaccount")), false));
        Assert.Equal(3, cached.StageScores[1][MapModes.Normal]);

        var begun = new System.Collections.Generic.List<bool>();
        lt.Game.BeginStageCompleted += (ok, mode, stage) => begun.Add(ok);
        lt.Game.BeginStage(MapModes.Normal, 3);
        Assert.Equal(new[] { false }, begun);

        lt.Game.AchievementProgress("a1", 1);
        lt.Game.AchievementProgress("a1", 2);
        Assert.Equal(2, lt.OfflineChanges.OfType<OfflineAchievementUnlockedChange>().Single(change => change.AchievementId == "a1").AchievementProgress);
        lt.Game.AchievementProgress("a2", -1, 30); // a claim, whose first call queues the change with its points
        Assert.Equal(30, lt.OfflineChanges.OfType<OfflineAchievementUnlockedChange>().Single(change => change.AchievementId == "a2").AchievementPoint);

        var bought = new System.Collections.Generic.List<bool>();
        lt.Game.BuyItemFromArmoryCompleted += (ok, item, slot) => bought.Add(ok);
        var gold = lt.UserData.Gold;
        lt.Game.BuyItemFromArmory(lt.Items.Keys.First(), PaymentTypes.Gold);
        Assert.Equal(new[] { false }, bought);
        Assert.Equal(LegendaryLibrary.Photon.Operations.ErrorCode.NotAvailableInOfflineMode.ToString(), lt.Game.LatestError);
        Assert.Equal(gold, lt.UserData.Gold);
    }
}
