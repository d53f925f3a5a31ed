// The start (Start/Program.cs) boots from the version check through the shipped data files to the main level and a window.
using System.IO;
using Assets.Scripts.GUI.Window;
using LegendaryLibrary.Models.General;
using UnityEngine;
using Xunit;

/// <summary>
/// xUnit runs tests that share the "Engine" collection one at a time, so the static EngineHost
/// settings one test sets are never in use by another test at the same moment.
/// </summary>
[Collection("Engine")]
public class StartTests : System.IDisposable
{
    // The start's host settings go with the test.
    public void Dispose()
    {
        // xUnit makes a new instance for each test and calls Dispose when it ends, so the scene
        // loader and folders one boot sets do not carry into the next test.
        EngineHost.SceneLoader = null;
        EngineHost.ResourcesFolder = null;
        EngineHost.DataFolder = null;
    }

    /// <summary>
    /// The device's starting tutorial state is given as JSON text such as
    /// {"CurrentTutorialStep":3}, or as null for a device with none.
    /// </summary>
    static void Device(string tutorialToken) { Jobs.Device(tutorialToken); }

    // A copy of the shipped file server's folder, to change a file in.
    static string FileServerCopy()
    {
        // Each call makes its own temporary folder, so a test that edits a file never touches the
        // shipped folder or another test's copy.
        var server = Directory.CreateTempSubdirectory("fileserver").FullName;
        foreach (var file in Directory.GetFiles(Program.FileServerFolder, "*", SearchOption.AllDirectories))
        {
            // Keeping the relative path keeps the subfolders; for example
            // legendary_LiveServer/AbVersions/0/abVersion.bytes sits at that same path inside the
            // copy.
            var copy = Path.Combine(server, Path.GetRelativePath(Program.FileServerFolder, file));
            // File.Copy does not create folders, so each file's folder is made first;
            // CreateDirectory does nothing if the folder already exists.
            Directory.CreateDirectory(Path.GetDirectoryName(copy));
            File.Copy(file, copy);
        }
        return server;
    }

    [Fact]
    public void Boot_ReadsTheDataFiles_ConnectsAndOpensTheLogInWindow()
    {
        Device("{\"CurrentTutorialStep\":3}");

        Assert.True(Program.Boot(Program.FileServerFolder, 20000));

        var lt = LegendaryTeam.Instance;
        // These counts come from the shipped data files, so editing those files means these
        // expected numbers must change too.
        Assert.Equal(4, lt.Characters.Count);
        Assert.Equal(24, lt.Items.Count);
        Assert.Equal(76, lt.Stages.Count);
        Assert.Equal(10, lt.SkillInfos.Count);
        Assert.Equal(2, lt.Achievements.Count);
        Assert.Equal("localhost", lt.LTUrlAdresses[ClientEnvironment.LiveServer].MasterServer.IPAddress);
        Assert.Equal(31, lt.ABVersionData.Count);
        Assert.Equal(ClientState.Connected, PhotonMasterClient.Instance.State);
        Assert.True(WindowController.Instance.IsWindowOpened(WindowIdentifiers.AuthorizationMenuGuestWarning));
    }

    [Fact]
    public void MissingAbVersionFile_ShowsConnectionLost_TryAgainGoesOnToTheMainMenu()
    {
        Device(null);
        var server = FileServerCopy();
        var abVersion = Path.Combine(server, "legendary_LiveServer", "AbVersions", "0", "abVersion.bytes");
        // The file is renamed rather than deleted so the same file can be moved back before the
        // retry.
        File.Move(abVersion, abVersion + ".away");

        // Boot gets a short budget here, and false means it did not finish; the lost-connection
        // window is left waiting.
        Assert.False(Program.Boot(server, 600));
        var window = LegendaryTeam.Instance.LoadingController.WindowGameLoaderConnectionLost;
        Assert.True(window.gameObject.activeInHierarchy);
        Assert.Null(LegendaryTeam.Instance.ABVersionData);

        // Hidden and shown again, as the loader does between two losses: one tap is still one retry.
        window.gameObject.SetActive(false);
        window.gameObject.SetActive(true);
        var retries = 0;
        // The handler is added after the hide and show, so the count tests how many times one tap
        // raises the event.
        window.TryAgainButtonPressed += () => retries++;
        // The file is restored before the tap so that the retry can succeed.
        File.Move(abVersion + ".away", abVersion);
        UICamera.Click(window.TryAgainButtonTransform.gameObject);

        Assert.True(EngineHost.RunUntil(Program.BootDone, 20000));
        Assert.Equal(1, retries);
        Assert.False(window.gameObject.activeSelf);
        Assert.Equal(LegendaryTeamWindows.MainMenu, LegendaryTeam.Instance.CurrentWindow);
        Assert.Equal(4, LegendaryTeam.Instance.Heroes.Count);
    }

    [Fact]
    public void OlderClient_GetsTheOptionalUpdateWindow_NotDownloadingGoesOn()
    {
        Device("{\"CurrentTutorialStep\":3}");
        var server = FileServerCopy();
        // The assertions below expect this version pair to open only the optional update window,
        // not the required one.
        File.WriteAllText(Path.Combine(server, "game_version.json"), "{\"Required\":1,\"Current\":2}");

        Assert.False(Program.Boot(server, 300));
        var versioning = GameLoader.Instance.WindowGameVersioning;
        var optional = versioning.WindowOptional.GetComponent<Window_versioning_Optional>();
        Assert.True(optional.gameObject.activeInHierarchy);
        Assert.False(versioning.WindowRequired.gameObject.activeSelf);

        UICamera.Click(optional.ButtonDontDownload);

        Assert.True(EngineHost.RunUntil(Program.BootDone, 20000));
        Assert.False(versioning.gameObject.activeSelf);
    }
}
