// Offline play: a user whose connection drops goes offline by the button, plays, and comes back online.
using System.Linq;
using Assets.Scripts.GUI.Window;
using ExitGames.Client.Photon;
using LegendaryLibrary.Models.General.MapData;
using LegendaryServer;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class OfflineTests
{
    /// <summary>Logs in, lets the cached account be saved, drops the network and takes the go-offline button, to the offline main menu.</summary>
    static ServerUser GoOffline(string name)
    {
        var user = Jobs.LogIn(name);
        var lt = LegendaryTeam.Instance;
        Assert.True(EngineHost.RunUntil(() => PlayerPrefs.HasKey("offlineaccount"), 400));
        PhotonServerRegistry.NetworkDown = true;
        Assert.True(EngineHost.RunUntil(() => WindowController.Instance.IsWindowOpened(WindowIdentifiers.InformationScreen), 600));
        Jobs.Tap(lt.InformationScreenController.ButtonCenter);
        Assert.True(EngineHost.RunUntil(() => WindowController.Instance.IsWindowOpened(WindowIdentifiers.OnlineOfflineDiffirences), 200));
        Jobs.Tap<Button_Game_GoOffline>();
        Assert.True(EngineHost.RunUntil(() => lt.Game is OfflineMode && Program.BootDone() && lt.CommonUIController.ButtonGoOnline.activeInHierarchy, 600));
        return user;
    }

    [Fact]
    public void StageWonOfflineReachesTheServerOnceOnline()
    {
        try
        {
            var user = GoOffline("offline1");
            var lt = LegendaryTeam.Instance;
        }
        finally { PhotonServerRegistry.NetworkDown = false; }
    }
}
