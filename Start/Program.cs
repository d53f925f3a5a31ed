// The start: does the host's part that Unity does with the boot scene, then steps the engine stand-in's frames.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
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
    /// <summary>The client's environment, as the boot scene sets it; it picks the file server folder and the urladresses entry.</summary>
    public const ClientEnvironment Environment = ClientEnvironment.LiveServer;

    /// <summary>002_Assets: FileServer (the file server's folder) and Resources (the app's resources) ship there with the code.</summary>
    public static readonly string AssetsFolder = Path.GetFullPath(Path.Combine(SourceFolder(), "..", "002_Assets"));

    public static string FileServerFolder { get { return Path.Combine(AssetsFolder, "FileServer"); } }

    public static int Main()
    {
        return Boot(20000) ? 0 : 1;
    }

    /// <summary>
    /// Starts the server stand-in at the address the settings give, builds the boot scene, and steps
    /// frames until the main menu or a log-in window is open (true) or maxFrames have passed (false).
    /// </summary>
    public static bool Boot(int maxFrames)
    {
        EngineHost.ResourcesFolder = Path.Combine(AssetsFolder, "Resources");
        EngineHost.SceneLoader = LoadLevel;
        RegisterCharacterPrefabs();
        StartServer();
        BuildBootScene();
        return EngineHost.RunUntil(BootDone, maxFrames);
    }

    public static bool BootDone()
    {
        var lt = LegendaryTeam.Instance;
        if (lt == null || GameLoader.Instance != null || lt.LoadingController.IsLoadingPanelOpened) return false;
        return WindowController.Instance.IsWindowOpened(WindowIdentifiers.AuthorizationMenuGuestWarning)
            || lt.CurrentWindow == LegendaryTeamWindows.MainMenu && lt.MainMenuController.gameObject.activeInHierarchy;
    }

    // The master server from the urladresses data file, the game server beside it; both read the data files as the client does.
    static void StartServer()
    {
        var data = Path.Combine(FileServerFolder, "legendary_" + Environment, "1");
        Func<string, ByteStream> read = name => new ByteStream(File.ReadAllBytes(Path.Combine(data, name + ".bytes")), true);
        var master = UrlAddress.DeserializeDictionary(read("urladresses"))[Environment].MasterServer;
        ServerHost.Start(master.IPAddress + ":" + master.UDPPort, master.IPAddress + ":" + (master.UDPPort + 1), new GameData
        {
            Settings = new GameSettings(read("gamesettings")),
            Items = Item.DeserializeDictionary(read("items")),
            Stages = Stage.DeserializeDictionary(read("maps")),
        });
    }

    static GameObject Node(string name, Transform parent, params Type[] components)
    {
        var node = new GameObject(name);
        if (parent == null) node.SetActive(false);
        else node.transform.parent = parent;
        foreach (var type in components) node.AddComponent(type);
        return node;
    }

    static T Child<T>(string name, Transform parent) where T : Component
    {
        return Node(name, parent, typeof(T)).GetComponent<T>();
    }

    // The boot scene: environment, asset bundles, and the loader with its loading panel, tracking items and versioning windows.
    static void BuildBootScene()
    {
        var environment = Node("ClientEnvironment", null, typeof(ClientEnvironmentController)).GetComponent<ClientEnvironmentController>();
        environment.ClientEnvironment = Environment;
        environment.ClientConnectionProtocol = ConnectionProtocol.Udp;
        environment.gameObject.SetActive(true);

        var bundles = Node("PanAssetBundle", null, typeof(PanDownloadManager), typeof(PanAssetBundle), typeof(AssetBundleController));
        bundles.tag = "PanAssetBundle";
        var panAssetBundle = bundles.GetComponent<PanAssetBundle>();
        panAssetBundle.UsePHPDownloader = false;
        panAssetBundle.DownloadManager = bundles.GetComponent<PanDownloadManager>();
        panAssetBundle.ABPackages = new[]
        {
            Package(PanABPackageIdentifiers.InitialLoading, "atlasInitialLoading"),
            Package(PanABPackageIdentifiers.MakeGamePlayable, "atlasGame", "atlasWheelOfFortune", "atlasBanditBoss", "atlasBandits", "Desert", "map_1"),
        };
        bundles.GetComponent<AssetBundleController>().PanAssetBundle = panAssetBundle;
        UnityEngine.Object.DontDestroyOnLoad(bundles);
        bundles.SetActive(true);

        var loaderRoot = Node("Loader", null);
        // The soldier's skeleton wakes before the panel that plays it.
        var soldier = new GameObject("Soldier").AddComponent<SkeletonAnimation>();
        var loading = Child<LoadingController>("LoadingController", loaderRoot.transform);
        loading.BigLoadingScreenTransform = Node("BigLoadingScreen", loading.transform).transform;
        loading.SmallLoadingScreenTransform = Node("SmallLoadingScreen", loading.transform).transform;
        loading.ConnectionLoadingScreenTransform = Node("ConnectionLoadingScreen", loading.transform).transform;
        soldier.transform.parent = loading.BigLoadingScreenTransform;
        loading.SoldierAnimation = soldier;
        loading.ProgressBar = Child<UISlider>("ProgressBar", loading.BigLoadingScreenTransform);
        loading.LoadingText = Child<UILabel>("LoadingText", loading.BigLoadingScreenTransform);
        loading.LabelTip = Child<UILabel>("LabelTip", loading.BigLoadingScreenTransform);
        var connectionLost = Child<Window_GameLoader_ConnectionLost>("Window_GameLoader_ConnectionLost", loading.transform);
        connectionLost.TryAgainButtonTransform = Node("ButtonTryAgain", connectionLost.transform, typeof(UIButton)).transform;
        connectionLost.gameObject.SetActive(false);
        loading.WindowGameLoaderConnectionLost = connectionLost;

        var tracking = Node("TrackingItems", loaderRoot.transform);
        Node("FPS", tracking.transform, typeof(HUDFPS));
        Node("PanConsole", tracking.transform, typeof(PanConsole));

        var versioning = Child<Window_Game_VersioningControl>("Window_Game_VersioningControl", loaderRoot.transform);
        var required = Child<Window_Versioning_Must>("WindowRequired", versioning.transform);
        required.ButtonDownload = Node("ButtonDownload", required.transform, typeof(UIButton));
        required.TextTitle = Child<UILabel>("TextTitle", required.transform);
        required.TextDescription = Child<UILabel>("TextDescription", required.transform);
        var optional = Child<Window_versioning_Optional>("WindowOptional", versioning.transform);
        optional.ButtonDownload = Node("ButtonDownload", optional.transform, typeof(UIButton));
        optional.ButtonDontDownload = Node("ButtonDontDownload", optional.transform, typeof(UIButton));
        optional.TextTitle = Child<UILabel>("TextTitle", optional.transform);
        optional.TextDescription = Child<UILabel>("TextDescription", optional.transform);
        versioning.WindowRequired = required.transform;
        versioning.WindowOptional = optional.transform;
        required.gameObject.SetActive(false);
        optional.gameObject.SetActive(false);
        versioning.gameObject.SetActive(false);

        var loader = Child<GameLoader>("GameLoader", loaderRoot.transform);
        loader.LoadingController = loading;
        loader.PanAssetBundleInstance = panAssetBundle;
        loader.LoaderRoot = loaderRoot;
        loader.TrackingItems = tracking;
        loader.WindowGameVersioning = versioning;
        loader.GameVersionUrl = new Uri(FileServerFolder + "/").AbsoluteUri;
        loader.FileServer = new Uri(Path.Combine(FileServerFolder, "legendary")).AbsoluteUri;
        loader.DataFiles = new[] { "gamesettings", "items", "maps", "skillinfo", "achievements", "urladresses" };
        loader.CurrentVersionOnClient = 1;
        loaderRoot.SetActive(true);
    }

    // Resources/Characters/<type>: a hero's prefab, its behaviour with the Spine skeleton it plays.
    static void RegisterCharacterPrefabs()
    {
        var behaviours = new Dictionary<string, Type> { { "Gladiator", typeof(GladiatorBehaviour) }, { "Hunter", typeof(HunterBehaviour) }, { "Paladin", typeof(PaladinBehaviour) }, { "Priest", typeof(PriestBehaviour) } };
        foreach (var pair in behaviours)
        {
            var prefab = Node(pair.Key, null, pair.Value);
            prefab.GetComponent<CharacterBehaviour>().SpineAnimation = Child<SkeletonAnimation>("Spine", prefab.transform);
            EngineHost.RegisterResource("Characters/" + pair.Key, prefab);
        }
    }

    static PanABPackage Package(PanABPackageIdentifiers identifier, params string[] bundleNames)
    {
        var definitions = Array.ConvertAll(bundleNames, name => new PanABDefinition { ABName = name, AssetDefinitions = new PanAssetDefinition[0] });
        return new PanABPackage { ABPackageIdentifier = identifier, ABDefinitions = definitions };
    }

    // Application.LoadLevelAdditiveAsync("LegendaryTeam_NGUI3"): the main level's root controllers.
    static AsyncOperation LoadLevel(string levelName, bool additive)
    {
        var root = Node(levelName, null);
        var lt = Node("LegendaryTeam", root.transform, typeof(LegendaryTeam), typeof(PhotonMasterClient)).GetComponent<LegendaryTeam>();
        var camera = Node("Camera", root.transform, typeof(Camera), typeof(UICamera));
        camera.tag = "MainCamera";
        lt.Camera = camera.GetComponent<Camera>();

        var adSales = Node("AdSalesController", root.transform, typeof(PanAdSales), typeof(FyberController), typeof(AdSalesController)).GetComponent<AdSalesController>();
        adSales.PanAdSales = adSales.GetComponent<PanAdSales>();
        adSales.FyberController = adSales.GetComponent<FyberController>();
        lt.AdSalesController = adSales;

        lt.StoreController = Child<StoreController>("StoreController", root.transform);
        lt.StoreController.gameObject.SetActive(false);

        var common = Child<CommonUIController>("CommonUIController", root.transform);
        common.TransparentBackgroundMenuTransition = Child<UISprite>("TransparentBackgroundMenuTransition", common.transform);
        lt.CommonUIController = common;

        var windows = Child<WindowController>("WindowController", root.transform);
        windows.MainCamera = lt.Camera;
        windows.ChildWindowCamera = Child<Camera>("ChildWindowCamera", windows.transform);
        windows.FakeBackgroundSprite = Node("FakeBackgroundSprite", windows.transform).transform;
        windows.BackgroundBlockerSprite = Node("BackgroundBlockerSprite", windows.transform).transform;
        windows.CloseButtonTransform = Node("CloseButton", windows.transform).transform;
        windows.ResourcePanel = Node("ResourcePanel", windows.transform).transform;
        windows.ResourceBarEnergyTransform = Node("Energy", windows.ResourcePanel).transform;
        windows.ResourceBarCurrencyTransform = Node("Currency", windows.ResourcePanel).transform;
        windows.ResourceBarSpinTransform = Node("Spin", windows.ResourcePanel).transform;
        windows.WindowsData = new[] { Window(WindowIdentifiers.AuthorizationMenuGuestWarning, windows.transform), Window(WindowIdentifiers.AuthorizationMenuRegisterationMenu, windows.transform) };

        lt.MainMenuController = Child<MainMenuController>("MainMenuController", root.transform);
        lt.MainMenuController.gameObject.SetActive(false);

        root.SetActive(true);
        return null;
    }

    static WindowData Window(WindowIdentifiers identifier, Transform parent)
    {
        var window = Node(identifier.ToString(), parent);
        window.SetActive(false);
        return new WindowData { WindowIdentifier = identifier, WindowTransform = window.transform, ChildLevel = 1 };
    }

    static string SourceFolder([CallerFilePath] string path = "")
    {
        return Path.GetDirectoryName(path);
    }
}
