// The start: does the host's part that Unity does with the boot scene, then steps the engine stand-in's frames.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Assets.Dranolio.PanAdSales;
using Assets.Dranolio.PanAssetBundle;
using Assets.Dranolio.PanAssetBundle.Models;
using Assets.Dranolio.PanDownloadManager;
using Assets.Scripts.GUI.Window;
using ExitGames.Client.Photon;
using LegendaryLibrary;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Models.General.ItemData;
using LegendaryLibrary.Models.General.MapData;
using LegendaryServer;
using UnityEngine;

public static class Program
{
    /// <summary>The client's environment, as the boot scene sets it: it picks the file server's folder and the urladresses entry.</summary>
    public const ClientEnvironment Environment = ClientEnvironment.LiveServer;

    /// <summary>002_Assets, where the file server's folder (FileServer) and the app's Resources ship with the code.</summary>
    public static readonly string AssetsFolder = Path.GetFullPath(Path.Combine(SourceFolder(), "..", "002_Assets"));

    public static string FileServerFolder { get { return Path.Combine(AssetsFolder, "FileServer"); } }

    public static int Main()
    {
        var done = Boot(FileServerFolder, 20000);
        var logIn = done && WindowController.Instance.IsWindowOpened(WindowIdentifiers.AuthorizationMenuGuestWarning);
        Debug.Log(done ? "Start: boot done, the " + (logIn ? "log-in window" : "main menu") + " is open." : "Start: the boot did not finish.");
        return done ? 0 : 1;
    }

    /// <summary>
    /// Starts the server stand-in at the address the settings give, builds the boot scene, and steps
    /// frames until the main menu or the log-in window is open (true) or maxFrames have passed (false).
    /// </summary>
    public static bool Boot(string fileServerFolder, int maxFrames)
    {
        EngineHost.ResourcesFolder = Path.Combine(AssetsFolder, "Resources");
        EngineHost.SceneLoader = LoadLevel;
        StartServer(fileServerFolder);
        ServeFileServer();
        RegisterPrefabs();
        BuildBootScene(fileServerFolder);
        return EngineHost.RunUntil(BootDone, maxFrames);
    }

    public static bool BootDone()
    {
        var lt = LegendaryTeam.Instance;
        if (lt == null || WindowController.Instance == null) return false;
        return WindowController.Instance.IsWindowOpened(WindowIdentifiers.AuthorizationMenuGuestWarning)
            || GameLoader.Instance == null && !lt.LoadingController.IsLoadingPanelOpened && lt.CurrentWindow == LegendaryTeamWindows.MainMenu && lt.MainMenuController.gameObject.activeInHierarchy;
    }

    // The master server at the urladresses data file's address, the game server beside it; both read the data files as the client does.
    static void StartServer(string fileServerFolder)
    {
        var data = Path.Combine(fileServerFolder, "legendary_" + Environment, "1");
        Func<string, ByteStream> read = name => new ByteStream(File.ReadAllBytes(Path.Combine(data, name + ".bytes")), true);
        var master = UrlAddress.DeserializeDictionary(read("urladresses"))[Environment].MasterServer;
        ServerHost.Start(master.IPAddress + ":" + master.UDPPort, master.IPAddress + ":" + (master.UDPPort + 1), new GameData
        {
            Settings = new GameSettings(read("gamesettings")),
            Items = Item.DeserializeDictionary(read("items")),
            Stages = Stage.DeserializeDictionary(read("maps")),
            DailyRewards = new[] { (100, 0), (200, 0), (300, 0), (400, 0), (500, 5) }, // as the DailyReward_Reward_ texts name them
        });
    }

    // The boot scene: environment, asset bundles, and the loader with its loading panel, tracking items and versioning windows.
    static void BuildBootScene(string fileServerFolder)
    {
        var environment = Root<ClientEnvironmentController>("ClientEnvironment");
        environment.ClientEnvironment = Environment;
        environment.ClientConnectionProtocol = ConnectionProtocol.Udp;
        environment.gameObject.SetActive(true);

        var panAssetBundle = Root<PanAssetBundle>("PanAssetBundle");
        panAssetBundle.tag = "PanAssetBundle";
        panAssetBundle.UsePHPDownloader = false;
        panAssetBundle.DownloadManager = panAssetBundle.gameObject.AddComponent<PanDownloadManager>();
        panAssetBundle.ABPackages = new[]
        {
            Package(PanABPackageIdentifiers.InitialLoading, "atlasInitialLoading"),
            Package(PanABPackageIdentifiers.MakeGamePlayable, "atlasGame", "atlasWheelOfFortune", "atlasBanditBoss", "atlasBandits", "Desert", "map_1"),
            Package(PanABPackageIdentifiers.ContinentTextures, "map_1"),
        };
        // The main menu's background: the texture in bundle map_1.
        panAssetBundle.ABPackages[2].ABDefinitions[0].AssetDefinitions = new[] { new PanAssetDefinition(PanAssetTypes.Texture, null) { AssetName = "map_1" } };
        panAssetBundle.gameObject.AddComponent<AssetBundleController>().PanAssetBundle = panAssetBundle;
        UnityEngine.Object.DontDestroyOnLoad(panAssetBundle.gameObject);
        panAssetBundle.gameObject.SetActive(true);

        var loaderRoot = new GameObject("Loader");
        loaderRoot.SetActive(false);
        var loading = Child<LoadingController>("LoadingController", loaderRoot.transform);
        loading.WindowGameLoaderConnectionLost = Child<Window_GameLoader_ConnectionLost>("Window_GameLoader_ConnectionLost", loading.transform);
        loading.WindowGameLoaderConnectionLost.gameObject.SetActive(false);
        var tracking = Node("TrackingItems", loaderRoot.transform);
        Child<HUDFPS>("FPS", tracking.transform);
        Child<PanConsole>("PanConsole", tracking.transform);
        var versioning = Child<Window_Game_VersioningControl>("Window_Game_VersioningControl", loaderRoot.transform);
        Add<Window_Versioning_Must>(versioning.WindowRequired.gameObject);
        Add<Window_versioning_Optional>(versioning.WindowOptional.gameObject);
        versioning.WindowRequired.gameObject.SetActive(false);
        versioning.WindowOptional.gameObject.SetActive(false);
        versioning.gameObject.SetActive(false);

        var loader = Node("GameLoader", loaderRoot.transform).AddComponent<GameLoader>();
        loader.LoadingController = loading;
        loader.PanAssetBundleInstance = panAssetBundle;
        loader.LoaderRoot = loaderRoot;
        loader.TrackingItems = tracking;
        loader.WindowGameVersioning = versioning;
        loader.GameVersionUrl = new Uri(fileServerFolder + "/").AbsoluteUri;
        loader.FileServer = new Uri(Path.Combine(fileServerFolder, "legendary")).AbsoluteUri;
        loader.DataFiles = new[] { "gamesettings", "items", "maps", "skillinfo", "achievements", "urladresses" };
        loader.CurrentVersionOnClient = 1;
        loaderRoot.SetActive(true);
    }

    // Application.LoadLevelAdditiveAsync("LegendaryTeam_NGUI3"): the main level's root controllers.
    static AsyncOperation LoadLevel(string levelName, bool additive)
    {
        var level = new GameObject(levelName);
        level.SetActive(false);
        var root = level.transform;
        var lt = Child<LegendaryTeam>("LegendaryTeam", root);
        lt.gameObject.AddComponent<PhotonMasterClient>();
        lt.Camera.tag = "MainCamera";
        lt.Camera.gameObject.AddComponent<UICamera>();

        var windows = Child<WindowController>("WindowController", root);
        windows.MainCamera = lt.Camera;
        windows.WindowsData = new[] { Window(WindowIdentifiers.AuthorizationMenuGuestWarning, root), Window(WindowIdentifiers.AuthorizationMenuRegisterationMenu, root) };

        var common = lt.CommonUIController = Child<CommonUIController>("CommonUIController", root);
        common.BackButton = Button<UIButton>("BackButton", common.transform).gameObject;
        common.CloseButton = Button<UIButton>("CloseButton", common.transform).gameObject;
        common.EnergyPanelController = Child<EnergyPanelController>("EnergyPanelController", common.transform);
        common.AvatarPanelController = Child<AvatarPanelController>("AvatarPanelController", common.transform);
        common.AvatarPanelController.gameObject.SetActive(false);
        common.PlayerController = Child<PlayerController>("PlayerController", common.transform);
        common.ButtonEnergyAddMore = Button<Button_Energy_AddMore>("ButtonEnergyAddMore", common.transform);

        var adSales = lt.AdSalesController = Child<AdSalesController>("AdSalesController", root);
        adSales.PanAdSales = adSales.gameObject.AddComponent<PanAdSales>();
        adSales.FyberController = adSales.gameObject.AddComponent<FyberController>();

        lt.AudioController = Child<AudioController>("AudioController", root);
        lt.StoreController = Child<StoreController>("StoreController", root);
        lt.StoreController.gameObject.SetActive(false);
        lt.VaultController = Child<VaultController>("VaultController", root);
        lt.VaultController.ItemUpgrade = Child<Assets.Scripts.GUI.Vault.Upgrade.Window_Vault_ItemUpgrade>("ItemUpgrade", lt.VaultController.transform);
        lt.VaultController.ItemUpgrade.ItemUpgradeGemsWindow = Child<Window_ItemUpgrade_Gems>("ItemUpgradeGems", lt.VaultController.ItemUpgrade.transform);
        lt.VaultController.gameObject.SetActive(false);

        lt.GameController = Child<GameController>("GameController", root);
        lt.GameController.gameObject.SetActive(false);
        lt.MainMenuLeftSlideBoxController = Child<MainMenu_LeftSlideBoxController>("MainMenuLeftSlideBox", root);
        lt.MainMenuLeftSlideBoxController.gameObject.SetActive(false);

        var mainMenu = lt.MainMenuController = Child<MainMenuController>("MainMenuController", root);
        mainMenu.MainMenuScrollView = Child<ScrollView_Common>("MainMenuScrollView", mainMenu.transform);
        mainMenu.ProfileInformationsWindow = Child<Button_MainMenu_OpenProfileWindow>("ProfileInformationsWindow", mainMenu.transform);
        mainMenu.CharacterPlaces = new Transform[4];
        for (var i = 0; i < mainMenu.CharacterPlaces.Length; i++)
            mainMenu.CharacterPlaces[i] = Child<LevelInfoAnimation>("CharacterPlace" + i, mainMenu.transform).transform;
        mainMenu.gameObject.SetActive(false);

        level.SetActive(true);
        return null;
    }

    // Resources: a hero's prefab (Characters/<type>), its behaviour with the Spine skeleton it plays.
    static void RegisterPrefabs()
    {
        var heroes = new Dictionary<string, Type> { { "Gladiator", typeof(GladiatorBehaviour) }, { "Hunter", typeof(HunterBehaviour) }, { "Paladin", typeof(PaladinBehaviour) }, { "Priest", typeof(PriestBehaviour) } };
        foreach (var hero in heroes)
        {
            var prefab = new GameObject(hero.Key);
            prefab.SetActive(false);
            prefab.AddComponent<BoxCollider>();
            Wire((Component)prefab.AddComponent(hero.Value));
            EngineHost.RegisterResource("Characters/" + hero.Key, prefab);
        }
        var tutorial = Root<TutorialManager>("TutorialManager");
        tutorial.TutorialInstructions = Child<Window_Tutorial_TutorialInstructions>("TutorialInstructions", tutorial.transform);
        EngineHost.RegisterResource("GUI/TutorialManager", tutorial.gameObject);
    }

    static T Root<T>(string name) where T : Component
    {
        var node = new GameObject(name);
        node.SetActive(false);
        return Add<T>(node);
    }

    // A child object with one of the game's components, its engine and plug-in references filled.
    static T Child<T>(string name, Transform parent) where T : Component
    {
        return Add<T>(Node(name, parent));
    }

    static T Add<T>(GameObject node) where T : Component
    {
        return Wire(node.AddComponent<T>());
    }

    // A button: the game's or NGUI's button component on a sprite with a collider.
    static T Button<T>(string name, Transform parent) where T : Component
    {
        var node = Node(name, parent);
        node.AddComponent<UISprite>();
        node.AddComponent<BoxCollider>();
        return Add<T>(node);
    }

    static GameObject Node(string name, Transform parent)
    {
        var node = new GameObject(name);
        node.transform.parent = parent;
        return node;
    }

    /// <summary>
    /// As a scene does, sets each empty reference of an engine or plug-in type (objects, transforms,
    /// widgets, colliders, audio sources, skeletons...) to a child object of that name; these wake
    /// first, as they need nothing. References to the game's own components are set by the caller.
    /// </summary>
    static T Wire<T>(T component) where T : Component
    {
        foreach (var field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            var type = field.FieldType;
            if (field.GetValue(component) != null || type.Assembly == typeof(LegendaryTeam).Assembly) continue;
            if (type == typeof(GameObject)) field.SetValue(component, Node(field.Name, component.transform));
            else if (type == typeof(Transform)) field.SetValue(component, Node(field.Name, component.transform).transform);
            else if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
            {
                var leaf = new GameObject(field.Name);
                var leafComponent = leaf.AddComponent(type == typeof(Collider) ? typeof(BoxCollider) : type);
                leaf.transform.parent = component.transform;
                field.SetValue(component, leafComponent);
            }
        }
        return component;
    }

    static WindowData Window(WindowIdentifiers identifier, Transform parent)
    {
        var window = Node(identifier.ToString(), parent);
        window.SetActive(false);
        return new WindowData { WindowIdentifier = identifier, WindowTransform = window.transform, ChildLevel = 1 };
    }

    static PanABPackage Package(PanABPackageIdentifiers identifier, params string[] bundleNames)
    {
        var definitions = Array.ConvertAll(bundleNames, name => new PanABDefinition { ABName = name, AssetDefinitions = new PanAssetDefinition[0] });
        return new PanABPackage { ABPackageIdentifier = identifier, ABDefinitions = definitions };
    }

    static HttpListener _fileServer;

    // The urladresses data file points the asset bundles at http://localhost:8642/: the shipped
    // FileServer folder, served on this machine as a file server would serve it.
    static void ServeFileServer()
    {
        if (_fileServer != null) return;
        _fileServer = new HttpListener();
        _fileServer.Prefixes.Add("http://localhost:8642/");
        _fileServer.Start();
        Task.Run(() =>
        {
            while (true)
            {
                var context = _fileServer.GetContext();
                var path = Path.Combine(FileServerFolder, Uri.UnescapeDataString(context.Request.Url.AbsolutePath).TrimStart('/'));
                context.Response.StatusCode = File.Exists(path) ? 200 : 404;
                if (File.Exists(path)) context.Response.OutputStream.Write(File.ReadAllBytes(path));
                context.Response.Close();
            }
        });
    }

    static string SourceFolder([CallerFilePath] string path = "")
    {
        return Path.GetDirectoryName(path);
    }
}
