using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Assets.Dranolio.PanAssetBundle;
using Assets.Scripts.GUI.MainMenu;
using Assets.Scripts.GUI.Window;
using LegendaryLibrary;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Models.General.GameData;
using LegendaryLibrary.Models.General.ItemData;
using LegendaryLibrary.Models.General.MapData;
using LegendaryServer;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class WindowsTests : IDisposable
{
    private const string GameAddress = "localhost:5456";
    private static readonly Dictionary<Type, Component> Made = new Dictionary<Type, Component>();
    private static Transform _scene, _closed;
    private static ServerUser _user;

    private static string Here([CallerFilePath] string path = null) { return Path.GetDirectoryName(path); }

    public void Dispose() { EngineHost.ResourcesFolder = null; }

    /// <summary>
    /// The scene's one T, awake under the scene (a field of the game's own type that nothing asked
    /// for gets the scene's one of that type, made under a closed holder that never wakes).
    /// </summary>
    private static T Add<T>() where T : Component { return (T)Make(typeof(T), _scene); }

    private static Component Make(Type type, Transform parent)
    {
        Component component;
        if (Made.TryGetValue(type, out component))
        {
            if (parent == _scene && component.transform.parent == _closed) component.transform.parent = _scene;
            return component;
        }
        return Made[type] = New(type, parent);
    }

    /// <summary>A new object with component T under parent (the scene), its inspector fields filled as the scene fills them.</summary>
    private static T New<T>(Transform parent = null, Action<T> before = null) where T : Component
    {
        return (T)New(typeof(T), parent ?? _scene, component => { if (before != null) before((T)component); });
    }

    private static Component New(Type type, Transform parent, Action<Component> before = null)
    {
        var go = new GameObject(type.Name);
        go.SetActive(false);
        go.transform.parent = parent;
        var component = go.AddComponent(type);
        if (type.Assembly == typeof(LegendaryTeam).Assembly) Made[type] = component;
        foreach (var field in type.GetFields(BindingFlags.Public | BindingFlags.Instance)
                     .Where(f => (f.FieldType == typeof(GameObject) || typeof(Component).IsAssignableFrom(f.FieldType)) && !f.FieldType.IsAbstract && f.GetValue(component) == null))
        {
            if (field.FieldType.Assembly == typeof(LegendaryTeam).Assembly) { field.SetValue(component, Make(field.FieldType, _closed)); continue; }
            var child = new GameObject(field.Name);
            child.transform.parent = go.transform;
            field.SetValue(component, field.FieldType == typeof(GameObject) ? child : field.FieldType == typeof(Transform) ? child.transform : (object)child.AddComponent(field.FieldType));
        }
        if (before != null) before(component);
        go.SetActive(true);
        return component;
    }

    /// <summary>
    /// The boot objects with their real components (the ones the test asks for awake), the windows
    /// WindowController handles, the language table, and, online, the client logged in on the game
    /// server stand-in with the game's data files read as GameLoader reads them.
    /// </summary>
    private static LegendaryTeam Boot(bool online, bool keepData = false, Action<ServerUser> setUp = null)
    {
        EngineHost.Reset();
        foreach (var field in typeof(LegendaryTeam).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters)
                     .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                     .Where(f => typeof(Delegate).IsAssignableFrom(f.FieldType)))
            field.SetValue(null, null);
        if (!keepData) EngineHost.DataFolder = Directory.CreateTempSubdirectory("windows").FullName;
        EngineHost.ResourcesFolder = Path.Combine(Here(), "../002_Assets/Resources");
        Made.Clear();
        _scene = new GameObject("Scene").transform;
        _scene.gameObject.SetActive(false);
        _closed = new GameObject("Closed").transform;
        _closed.parent = _scene;
        _closed.gameObject.SetActive(false);

        var bundles = Add<PanAssetBundle>();
        bundles.tag = "PanAssetBundle";
        bundles.gameObject.AddComponent<AssetBundleController>().PanAssetBundle = bundles;
        Add<LoadingController>();
        Add<ClientEnvironmentController>();
        Add<UICamera>();
        Add<Assets.Scripts.ConnectionHelper.ConnectionHelper>();
        var lt = Add<LegendaryTeam>();
        Add<AudioController>();
        var common = Add<CommonUIController>();
        common.BackButton.AddComponent<BoxCollider>();
        common.EnergyPanelController.AddButton.gameObject.AddComponent<BoxCollider>();
        Add<InformationScreenController>();
        var windows = Add<WindowController>();
        windows.FakeBackgroundSprite.parent = new GameObject("Blocker").transform;
        windows.FakeBackgroundSprite.parent.parent = _scene;
        windows.FakeBackgroundSprite.gameObject.AddComponent<UITexture>();
        var windowObjects = new Dictionary<WindowIdentifiers, Type>
        {
            { WindowIdentifiers.MainMenuGeneralSettings, null }, { WindowIdentifiers.Controls, null },
            { WindowIdentifiers.InformationScreen, typeof(InformationScreenController) }, { WindowIdentifiers.HTMLScreen, typeof(HTMLScreen) },
            { WindowIdentifiers.LevelSelection, typeof(LevelSelectionController) }, { WindowIdentifiers.StageSelectionDifficulty, typeof(DifficultySelectionController) }
        };
        windows.WindowsData = windowObjects.Select(pair => new WindowData
        {
            WindowIdentifier = pair.Key,
            WindowTransform = pair.Value == null ? New<UIPanel>().transform : Make(pair.Value, _scene).transform
        }).ToArray();
        foreach (var window in windows.WindowsData) window.WindowTransform.gameObject.SetActive(false);
        GameData data = null;
        if (online)
        {
            var files = Path.Combine(Here(), "../002_Assets/FileServer/legendary_LiveServer/1/");
            data = new GameData
            {
                Settings = new GameSettings(new ByteStream(File.ReadAllBytes(files + "gamesettings.bytes"), true)),
                Items = Item.DeserializeDictionary(new ByteStream(File.ReadAllBytes(files + "items.bytes"), true)),
                Stages = Stage.DeserializeDictionary(new ByteStream(File.ReadAllBytes(files + "maps.bytes"), true))
            };
            ServerHost.Start("localhost:5455", GameAddress, data);
            _user = ServerHost.Users.Create("Windows", PlatformTypes.Guest);
            _user.Secret = "secret";
            if (setUp != null) setUp(_user);
            Add<PhotonGameClient>();
        }
        _scene.gameObject.SetActive(true);
        EngineHost.Step();
        // Loc keeps the manager it met first; a new start meets this one.
        typeof(Loc).GetField("i", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, PanLocManager.Instance);
        if (!online) return lt;

        // GameLoader's part: the data files.
        lt.Items = data.Items;
        lt.Stages = data.Stages;
        lt.Enemies = data.Settings.Enemies;
        lt.GameServerConstants = data.Settings.GameServerConstants;
        lt.LoginId = _user.Id;
        lt.Secret = _user.Secret;
        PhotonGameClient.Instance.Initialize(_user.Id, GameAddress);
        Assert.True(EngineHost.RunUntil(() => lt.UserData != null, 100));
        EngineHost.Run(30);
        return lt;
    }

    [Fact]
    public void WindowsOpenOnABackStackAndCloseToTheBarsBeneath()
    {
        Boot(true);
        var settings = New<Button_MainMenu_OpenChildWindow>();
        settings.TargetWindow = WindowIdentifiers.MainMenuGeneralSettings;
        settings.VisibleResourceBars = VisibleResourceBars.Currency;
        var controls = New<Button_MainMenu_OpenChildWindow>();
        controls.TargetWindow = WindowIdentifiers.Controls;
        controls.VisibleResourceBars = VisibleResourceBars.CurrencyEnergy;
        var windows = WindowController.Instance;
        windows.ResourceBarCurrencyTransform.gameObject.SetActive(false);
        windows.ResourceBarEnergyTransform.gameObject.SetActive(false);
        var close = Add<Button_LegendaryTeam_CloseSubwindow>();

        UICamera.Click(settings.gameObject);
        EngineHost.Run(40);
        UICamera.Click(controls.gameObject);
        EngineHost.Run(40);
        Assert.Equal(WindowIdentifiers.Controls, windows.CurrentWindowIdentifier);
        Assert.True(windows.ResourceBarEnergyTransform.gameObject.activeSelf);

        UICamera.Click(close.gameObject);
        EngineHost.Run(40);
        Assert.Equal(WindowIdentifiers.MainMenuGeneralSettings, windows.CurrentWindowIdentifier);
        Assert.False(windows.GetWindowData(WindowIdentifiers.Controls).WindowTransform.gameObject.activeSelf);
        Assert.True(windows.ResourceBarCurrencyTransform.gameObject.activeSelf);
        Assert.False(windows.ResourceBarEnergyTransform.gameObject.activeSelf);

        UICamera.Click(close.gameObject);
        EngineHost.Run(40);
        Assert.Equal(WindowIdentifiers.None, windows.CurrentWindowIdentifier);
        Assert.False(windows.ResourceBarCurrencyTransform.gameObject.activeSelf);
    }

    [Fact]
    public void MusicAndSoundSettingsAreKeptForTheNextStart()
    {
        var lt = Boot(false);
        var music = Add<Button_Settings_MusicOnOff>();
        music.ButtonType = AudioStatus.Off;
        var sound = Add<Button_Settings_SoundSlider>();
        EngineHost.Step();
        UICamera.Click(music.gameObject);
        sound.Slider.value = 0.25f;
        UICamera.Click(sound.Slider.gameObject);
        Assert.False(lt.AudioController.BackgroundAudioSource.enabled);
        Assert.Equal(0.25f, lt.AudioController.GuiAudioSource.volume);

        lt = Boot(false, keepData: true);
        Assert.Equal((AudioStatus.Off, 0.25f, 1f), (lt.MusicStatus, lt.SoundVolume, lt.MusicVolume));
        Assert.False(lt.AudioController.BackgroundAudioSource.enabled);
        Assert.Equal(0.25f, lt.AudioController.GuiAudioSource.volume);
    }

    [Fact]
    public void TextIsLocalizedByKey()
    {
        Boot(false);
        var label = New<UILabel>();
        label.gameObject.AddComponent<PanUILocalize>().Term = "Settings_Notifications_On";
        EngineHost.Step();
        Assert.Equal("Notifications On", label.text);
        Assert.Equal("Full Screen", Loc.Game_FullScreen);
        Assert.Equal("No_Such_Key", Loc.Get("No_Such_Key"));
    }

    [Fact]
    public void FeedbackButtonOpensTheSupportPage()
    {
        var lt = Boot(false);
        var button = Add<Button_Feedback_SendFeedback>();
        EngineHost.Step();
        UICamera.Click(button.gameObject);
        EngineHost.Run(40);
        var screen = lt.MainMenuController.HTMLScreen;
        Assert.Equal(WindowIdentifiers.HTMLScreen, WindowController.Instance.CurrentWindowIdentifier);
        Assert.True(screen.WebView.isShowing);
        Assert.Equal("http://support.mobilegame.example", screen.WebView.url);

        UICamera.Click(screen.CloseButton.gameObject);
        EngineHost.Run(40);
        Assert.Null(screen.WebView);
        Assert.Equal(WindowIdentifiers.None, WindowController.Instance.CurrentWindowIdentifier);
    }

    [Fact]
    public void DebugButtonGivesTheUserGold()
    {
        var lt = Boot(true);
        var button = Add<Button_Debug_AddGolds>();
        EngineHost.Step();
        var gold = lt.UserData.Gold;
        UICamera.Click(button.gameObject);
        EngineHost.Run(10);
        Assert.Equal(gold + 100000, lt.UserData.Gold);
        Assert.Equal(string.Format("{0:n0}", gold + 100000), lt.CommonUIController.GoldLabel.text);
        Assert.Equal(InformationScreenTypes.Error, lt.InformationScreenController.CurrentScreen);
    }

    [Fact]
    public void TutorialMovesToTheNextStepAndIsSkipped()
    {
        var lt = Boot(true);
        var instructions = Add<Window_Tutorial_TutorialInstructions>();
        var next = Add<Button_Tutorial_FinishTextWrite>();
        var skip = Add<Button_Tutorial_SkipTutorial>();
        var yes = Add<Button_InformationScreen_Yes>();
        var tutorial = New<TutorialManager>();
        Assert.True(EngineHost.RunUntil(() => instructions.TutorialText.text == "Welcome! Let me show you how to play.", 100));

        EngineHost.Step();
        UICamera.Click(next.gameObject);
        Assert.Equal(TutorialSteps.RescuePriest, lt.CurrentTutorialStep);
        Assert.True(EngineHost.RunUntil(() => instructions.TutorialText.text == "Your heroes are waiting for you.", 100));

        UICamera.Click(skip.gameObject);
        EngineHost.Run(40);
        Assert.Equal(InformationScreenTypes.Confirmation, lt.InformationScreenController.CurrentScreen);
        UICamera.Click(yes.gameObject);
        EngineHost.Run(10);
        Assert.Equal(TutorialSteps.SkipCombatOfTutorial, tutorial.CurrentTutorialStep);
        Assert.False(instructions.gameObject.activeSelf);
        Assert.Contains(((int)TutorialSteps.SkipCombatOfTutorial).ToString(), PlayerPrefs.GetString("tutorial.json"));
        Assert.Equal((byte)TutorialSteps.SkipCombatOfTutorial, _user.Data.CurrentTutorialStep);
    }

    [Fact]
    public void StageAndDifficultyPickedOnTheMapAreStarted()
    {
        var lt = Boot(true, setUp: user =>
        {
            user.Data.MaxAchievedMapId = 1;
            user.MapProgress.DropItems[2] = new List<int> { ServerHost.Users.Data.Items.Keys.First() };
        });
        var levels = lt.LevelSelectionController;
        levels.TaskItemList = Enumerable.Range(0, 4).Select(i => New<LevelSelection_TaskItem>(levels.transform)).ToList();
        levels.EnemyItemList = Enumerable.Range(0, 4).Select(i => New<LevelSelection_EnemyItem>(levels.transform)).ToList();
        levels.RewardsItemList = Enumerable.Range(0, 4).Select(i => New<LevelSelection_RewardItem>(levels.transform)).ToList();
        var difficulty = Add<Button_MapDifficultySelection>();
        var normal = Add<Button_Map_SelectDifficulty>();
        normal.DifficultyMode = MapModes.Normal;
        var flag = New<Button_Map_ClickableWaypoint>(null, f => { f.StageId = 2; f.FlagGlow.gameObject.AddComponent<UISprite>(); });
        New<MapFacebookFriends>(flag.transform, f => f.ProfilePictureOutsideSprite.gameObject.AddComponent<BoxCollider>());
        var fight = Add<Button_LevelSelection_Fight>();
        EngineHost.Step();

        UICamera.Click(difficulty.gameObject);
        EngineHost.Run(40);
        UICamera.Click(normal.gameObject);
        Assert.Equal(MapModes.Normal, lt.MapController.SelectedStageDifficulty);
        UICamera.Click(flag.ClickArea);
        EngineHost.Run(40);
        Assert.True(WindowController.Instance.IsWindowOpened(WindowIdentifiers.LevelSelection));
        Assert.Equal(lt.Stages[2].Name, levels.ContinentTitleLabel.text);

        var energy = lt.UserData.Energy - lt.GameServerConstants.HeroEnergyDeductionAmount;
        UICamera.Click(fight.gameObject);
        Assert.True(EngineHost.RunUntil(() => lt.UserData.LastPlayedMapId == 2, 100));
        Assert.Equal((2, MapModes.Normal, energy), (_user.Data.LastPlayedMapId, _user.Data.LastPlayedMapMode, _user.Data.Energy));
        Assert.Equal(energy, lt.UserData.Energy);
    }
}
