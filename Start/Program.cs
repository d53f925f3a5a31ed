// The start: does the host's part that Unity does with the boot scene, then steps the engine stand-in's frames.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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

public static partial class Program
{
    /// <summary>The client's environment, as the boot scene sets it: it picks the file server's folder and the urladresses entry.</summary>
    public const ClientEnvironment Environment = ClientEnvironment.LiveServer;

    /// <summary>Assets, where the file server's folder (FileServer) and the app's Resources ship with the code.</summary>
    public static readonly string AssetsFolder = Path.GetFullPath(Path.Combine(SourceFolder(), "..", "Assets"));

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
        ListProducts(fileServerFolder);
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

    /// <summary>The server's accounts, kept across starts in the data folder's server folder: a start on the same data folder finds them.</summary>
    public static string AccountsFile { get { return Path.Combine(EngineHost.DataFolder, "server", "accounts.bytes"); } }

    // The master server at the urladresses data file's address, the game server beside it; both read the data files as the
    // client does. The servers outlive the program: a start finds them running if an earlier start in this process left them
    // so, and a start on the same data folder finds the accounts that an earlier one kept.
    static void StartServer(string fileServerFolder)
    {
        if (ServerHost.Running) return;
        var data = Path.Combine(fileServerFolder, "legendary_" + Environment, "1");
        Func<string, ByteStream> read = name => new ByteStream(File.ReadAllBytes(Path.Combine(data, name + ".bytes")), true);
        var master = UrlAddress.DeserializeDictionary(read("urladresses"))[Environment].MasterServer;
        var items = Item.DeserializeDictionary(read("items"));
        ServerHost.Start(master.IPAddress + ":" + master.UDPPort, master.IPAddress + ":" + (master.UDPPort + 1), new GameData
        {
            Settings = new GameSettings(read("gamesettings")),
            Items = items,
            Stages = Stage.DeserializeDictionary(read("maps")),
            DailyRewards = new[] { (100, 0), (200, 0), (300, 0), (400, 0), (500, 5) }, // as the DailyReward_Reward_ texts name them
            Achievements = LegendaryLibrary.Models.General.AchievementsData.BaseAchievement.DeserializeDictionary(read("achievements")),
            StartingHeroes = LegendaryLibrary.Models.Documents.User.Hero.DeserializeDictionary(new ByteStream(File.ReadAllBytes(Path.Combine(AssetsFolder, "Resources", "Heroes.bytes")), true)), // the client's own new-device party
            PromoCodes = { { "WELCOME", new LegendaryLibrary.Models.General.SocialData.Gift { GiftType = LegendaryLibrary.Models.General.SocialData.GiftTypes.Gold, Amount = 500 } } }, // the host's promo code
            PvPLeagueRewards = LeagueRewards(items),
        }, AccountsFile);
    }

    // The Google Play store's listing, which the billing stand-in answers from: each of the game settings' premium products under
    // its Google key, at its price in euros.
    static void ListProducts(string fileServerFolder)
    {
        var settings = new GameSettings(new ByteStream(File.ReadAllBytes(Path.Combine(fileServerFolder, "legendary_" + Environment, "1", "gamesettings.bytes")), true));
        foreach (var product in settings.PremiumProducts.Values)
            GoogleIAB.StandInAddSku(new GoogleSkuInfo { productId = product.ItemKeyGoogle, price = "\u20ac" + product.PriceInEUR.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture), priceAmountMicros = (long)Math.Round(product.PriceInEUR * 1000000d), priceCurrencyCode = "EUR" });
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
            Package(PanABPackageIdentifiers.ContinentTextures, Enumerable.Range(1, 25).Select(stage => "map_" + stage).ToArray()),
            Package(PanABPackageIdentifiers.BackgroundAudio, "Desert"),
        }.Concat(Enumerable.Range(1, 5).Select(continent => Package((PanABPackageIdentifiers)Enum.Parse(typeof(PanABPackageIdentifiers), "Continent" + continent), "atlasBandits", "atlasBanditBoss"))).ToArray();
        // The main menu's and the fight's backgrounds: the texture in each stage's bundle map_<stage>; the map's music: the clip in its bundle.
        foreach (var map in panAssetBundle.ABPackages[2].ABDefinitions) map.AssetDefinitions = new[] { new PanAssetDefinition(PanAssetTypes.Texture, null) { AssetName = map.ABName } };
        panAssetBundle.ABPackages[3].ABDefinitions[0].AssetDefinitions = new[] { new PanAssetDefinition(PanAssetTypes.Audio, null) { AssetName = "Desert" } };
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
        var console = Child<PanConsole>("PanConsole", tracking.transform);
        foreach (var button in new[] { typeof(Button_PanConsole_OpenClose), typeof(Button_PanConsole_Clear), typeof(Button_PanConsole_Filter), typeof(Button_PanConsole_ManualAutoScroll) })
            Part(button, console.transform);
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

    /// <summary>The main level's one object of each of the game's component types.</summary>
    public static readonly Dictionary<Type, Component> Level = new Dictionary<Type, Component>();

    /// <summary>The main level's object of the game's component T.</summary>
    public static T Get<T>() where T : Component
    {
        return (T)Level[typeof(T)];
    }

    // The main windows (LegendaryTeam.OpenWindow switches them), shut until opened.
    static readonly Type[] MainWindows = { typeof(MainMenuController), typeof(ConsulController), typeof(VaultController), typeof(ArmoryController), typeof(SkillsController),
        typeof(Assets.Scripts.GUI.Map.MapController), typeof(GameController), typeof(GoalsController), typeof(StoreController) };

    // The controllers that run from the start; the rest of LegendaryTeam's are windows, shut until opened.
    static readonly Type[] AlwaysOn = { typeof(AuthorizationMenuController), typeof(CommonUIController), typeof(InventorySystemRoot), typeof(PanConsole), typeof(Assets.Scripts.AI.AIController),
        typeof(AiCommander), typeof(AdjustController), typeof(AudioController), typeof(AdSalesController), typeof(GuildController), typeof(Assets.Scripts.GamePlay.StageTaskController) };

    // The child windows (WindowController opens them), each on the object of its window's script, or a panel of its own.
    static readonly Dictionary<WindowIdentifiers, Type> ChildWindows = new Dictionary<WindowIdentifiers, Type>
    {
        { WindowIdentifiers.InformationScreen, typeof(InformationScreenController) }, { WindowIdentifiers.AuthorizationMenuGuestWarning, null },
        { WindowIdentifiers.AuthorizationMenuRegisterationMenu, null }, { WindowIdentifiers.MainMenuGeneralSettings, typeof(Window_MainMenu_GeneralSettings) }, { WindowIdentifiers.Controls, typeof(Window_MainMenu_Controls) },
        { WindowIdentifiers.HTMLScreen, typeof(HTMLScreen) }, { WindowIdentifiers.LevelSelection, typeof(LevelSelectionController) },
        { WindowIdentifiers.StageSelectionDifficulty, typeof(DifficultySelectionController) },
        { WindowIdentifiers.VaultItemComparison, typeof(Window_Vault_ItemComparison) }, { WindowIdentifiers.VaultItemInfo, typeof(Window_Vault_ItemInformation) },
        { WindowIdentifiers.ArmoryItemComparison, typeof(Window_Armory_ItemComparison) }, { WindowIdentifiers.ArmoryItemInformation, typeof(Window_Armory_ItemInformation) },
        { WindowIdentifiers.VaultItemUpgrade, typeof(Assets.Scripts.GUI.Vault.Upgrade.Window_Vault_ItemUpgrade) },
        { WindowIdentifiers.PromoCodeWindow, typeof(Window_Store_PromoCode) }, { WindowIdentifiers.Game_WheelOfFortuneWindow, typeof(WoFController) },
        { WindowIdentifiers.ConsulCharacterInformation, typeof(Window_Consul_CharacterInformation) }, { WindowIdentifiers.YangsChestNew, typeof(YangsChestController) },
        { WindowIdentifiers.MainMenuDailyRewards, typeof(Window_MainMenu_DailyReward) },
    };

    static Transform _level;

    // Application.LoadLevelAdditiveAsync("LegendaryTeam_NGUI3"): the main level's objects, as the scene holds them.
    static AsyncOperation LoadLevel(string levelName, bool additive)
    {
        Level.Clear();
        foreach (var boot in new Type[] { typeof(PanAssetBundle), typeof(AssetBundleController), typeof(LoadingController), typeof(ClientEnvironmentController) })
            Level[boot] = (Component)UnityEngine.Object.FindObjectOfType(boot);
        var level = new GameObject(levelName);
        level.SetActive(false);
        _level = level.transform;
        var lt = Part<LegendaryTeam>();
        lt.gameObject.AddComponent<PhotonMasterClient>();
        lt.Camera = Node("UI Root", _level).AddComponent<Camera>();
        lt.Camera.tag = "MainCamera";
        lt.Camera.orthographic = true; // NGUI's UI camera: the level's 720 pixels high are 2 units (1/360 a pixel)
        lt.Camera.orthographicSize = 1;
        lt.Camera.gameObject.AddComponent<UICamera>();
        foreach (var type in new[] { typeof(Assets.Scripts.ConnectionHelper.ConnectionHelper), typeof(WindowController), typeof(PanAnimation), typeof(PanRating), typeof(RandomNumberGenerator) })
            Part(type);
        // The continents' chests' controller on the map's object, ahead of the map's controller: it counts the stars as the map
        // opens, before the map reads them.
        var mapNode = Node(typeof(Assets.Scripts.GUI.Map.MapController).Name, _level);
        Level[typeof(ContinentRewardController)] = mapNode.AddComponent<ContinentRewardController>();
        Level[typeof(Assets.Scripts.GUI.Map.MapController)] = mapNode.AddComponent<Assets.Scripts.GUI.Map.MapController>();
        foreach (var field in typeof(LegendaryTeam).GetFields(BindingFlags.Public | BindingFlags.Instance))
            if (Own(field.FieldType) && field.FieldType != typeof(TutorialManager) && typeof(Component).IsAssignableFrom(field.FieldType) && !field.FieldType.IsAbstract && field.GetValue(lt) == null)
            {
                var part = Part(field.FieldType);
                field.SetValue(lt, part);
                if (part.transform.root == _level) part.gameObject.SetActive(AlwaysOn.Contains(field.FieldType));
            }
        foreach (var window in ChildWindows.Values)
            if (window != null) Part(window);

        var windows = Get<WindowController>();
        windows.MainCamera = lt.Camera;
        windows.WindowsData = ChildWindows.Select(pair => new WindowData
        {
            WindowIdentifier = pair.Key,
            WindowTransform = pair.Value == null ? Node(pair.Key.ToString(), _level).transform : Level[pair.Value].transform,
            ChildLevel = 1
        }).ToArray();

        // Every part's fields, as the scene sets them; then what the scene holds beyond them.
        foreach (var part in Level.Values.ToList())
            if (part.transform.root == _level) Fill(part, 4);
        windows.ChildWindowCamera.gameObject.AddComponent<UnityStandardAssets.ImageEffects.BlurOptimized>(); // blurs the windows behind a second child window
        var blocker = Node("BackgroundBlocker", _level).transform;
        windows.FakeBackgroundSprite.parent = blocker;
        windows.FakeBackgroundSprite.gameObject.AddComponent<UITexture>();
        foreach (var button in new[] { InformationScreenButtons.Left, InformationScreenButtons.Right })
        {
            var screen = lt.InformationScreenController;
            Add<Button_InformationScreen_Respond>((button == InformationScreenButtons.Left ? screen.ButtonLeft : screen.ButtonRight).gameObject).ButtonType = button;
        }
        lt.ChatController.ChannelsToJoinOnConnect = new[] { "GlobalChat" + Environment };
        lt.MainMenuController.CharacterPlaces = Enumerable.Range(0, 4).Select(i =>
        {
            var place = Part<LevelInfoAnimation>(lt.MainMenuController.transform);
            place.transform.localPosition = new Vector3(-300 + 200 * i, -150); // side by side across the menu: a tap reaches the hero under it
            Fill(place, 1);
            return place.transform;
        }).ToArray();
        BuildOnline(lt);
        BuildWindows(lt);
        BuildGear(lt);
        BuildSocial(lt);
        BuildCombat(lt);
        BuildOffline(lt);

        foreach (var main in MainWindows) Level[main].gameObject.SetActive(false);
        foreach (var window in windows.WindowsData) window.WindowTransform.gameObject.SetActive(false);
        level.SetActive(true);
        return null;
    }

    // Each area's objects of the level beyond the scripts' fields (Start/Level.<area>.cs).
    static partial void BuildOnline(LegendaryTeam lt);
    static partial void BuildWindows(LegendaryTeam lt);
    static partial void BuildGear(LegendaryTeam lt);
    static partial void BuildSocial(LegendaryTeam lt);
    static partial void BuildCombat(LegendaryTeam lt);
    static partial void BuildOffline(LegendaryTeam lt);
    static partial void RegisterWindowsPrefabs();
    static partial void RegisterGearPrefabs();
    static partial void RegisterSocialPrefabs();
    static partial void RegisterCombatPrefabs();

    static bool Own(Type type)
    {
        return type.Assembly == typeof(LegendaryTeam).Assembly;
    }

    /// <summary>The level's one object with the game's component T, made under the level (or parent) if not there yet.</summary>
    static T Part<T>(Transform parent = null) where T : Component
    {
        return (T)Part(typeof(T), parent);
    }

    // With fillDepth, its fields are filled before it wakes, as a scene's are.
    static Component Part(Type type, Transform parent = null, int fillDepth = -1)
    {
        Component part;
        if (parent == null && Level.TryGetValue(type, out part)) return part;
        var node = Node(type.Name, parent ?? _level);
        if (type.Name.Contains("Button")) // a button's sprite and the collider that takes its taps
        {
            node.AddComponent<UISprite>();
            node.AddComponent<BoxCollider>();
        }
        node.SetActive(fillDepth < 0);
        part = node.AddComponent(type);
        if (parent == null) Level[type] = part;
        if (fillDepth < 0) return part;
        Fill(part, fillDepth);
        node.SetActive(true);
        return part;
    }

    /// <summary>
    /// Fills the inspector fields as the scene does: a list or array is empty, not null (as Unity
    /// loads it), a text empty; a GameObject, Transform or an engine or NGUI component gets an
    /// object of its own, with a collider as NGUI's widgets have to take taps; a field of the
    /// game's own type gets the level's one of that type if there is one, else a part of its own
    /// (a window part shut until opened); a scroll view's row prefab is kept out of the scene.
    /// </summary>
    static void Fill(Component owner, int depth)
    {
        for (var type = owner.GetType(); Own(type); type = type.BaseType)
            foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                var fieldType = field.FieldType;
                var value = field.GetValue(owner);
                if (!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null || value as UnityEngine.Object != null) continue;
                if (field.Name == "ScrollViewItemPrefab" && type.IsGenericType)
                {
                    var row = new GameObject(type.GetGenericArguments()[1].Name);
                    row.SetActive(false);
                    row.AddComponent<BoxCollider>();
                    Fill(row.AddComponent(type.GetGenericArguments()[1]), 1);
                    EngineHost.RegisterResource(type.Name + "." + owner.name, row);
                    field.SetValue(owner, row.transform);
                }
                else if (value == null && (fieldType.IsArray || fieldType.IsGenericType && fieldType.GetGenericTypeDefinition() == typeof(List<>)))
                    field.SetValue(owner, fieldType.IsArray ? Array.CreateInstance(fieldType.GetElementType(), 0) : Activator.CreateInstance(fieldType));
                else if (fieldType == typeof(string) && value == null) field.SetValue(owner, "");
                else if (fieldType == typeof(GameObject)) field.SetValue(owner, Widget(owner, field.Name, null).gameObject);
                else if (fieldType == typeof(Transform)) field.SetValue(owner, Widget(owner, field.Name, null));
                else if (!typeof(Component).IsAssignableFrom(fieldType) || fieldType.IsAbstract || fieldType.ContainsGenericParameters) continue;
                else if (fieldType == typeof(TutorialManager)) continue; // from its prefab (GUI/TutorialManager), which LegendaryTeam instantiates
                else if (!Own(fieldType)) field.SetValue(owner, Widget(owner, field.Name, fieldType));
                else
                {
                    var made = Level.Values.FirstOrDefault(fieldType.IsInstanceOfType);
                    if (made == null && depth > 0)
                    {
                        made = Part(fieldType, owner.transform);
                        Fill(made, depth - 1);
                        made.gameObject.SetActive(!fieldType.Name.StartsWith("Window_"));
                    }
                    if (made != null) field.SetValue(owner, made);
                }
            }
    }

    // A widget of a part: its own object with a collider, and the engine or NGUI component asked for.
    static Component Widget(Component owner, string name, Type type)
    {
        var node = Node(name, owner.transform);
        node.AddComponent<BoxCollider>();
        if (type == null && name.Contains("Button")) node.AddComponent<UISprite>();
        if (type == null) return node.transform;
        return type == typeof(Collider) ? node.GetComponent<Collider>() : node.GetComponent(type) ?? node.AddComponent(type);
    }

    // Resources: each area's prefabs (Start/Level.<area>.cs).
    static void RegisterPrefabs()
    {
        RegisterWindowsPrefabs();
        RegisterGearPrefabs();
        RegisterSocialPrefabs();
        RegisterCombatPrefabs();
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

    // A button of the level: the game's or NGUI's button component on a sprite with a collider, its fields filled.
    static T Button<T>(Transform parent) where T : Component
    {
        return (T)Part(typeof(T), parent, 2);
    }

    // A child window of the level beyond the core's table, shut until opened.
    static void AddWindow(WindowIdentifiers identifier, Transform window)
    {
        var windows = Get<WindowController>();
        windows.WindowsData = windows.WindowsData.Concat(new[] { new WindowData { WindowIdentifier = identifier, WindowTransform = window, ChildLevel = 1 } }).ToArray();
    }

    // The object of a child window of the level.
    static Transform Window(WindowIdentifiers identifier)
    {
        return Get<WindowController>().WindowsData.First(window => window.WindowIdentifier == identifier).WindowTransform;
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
            if (type == typeof(GameObject)) field.SetValue(component, Widget(component, field.Name, null).gameObject);
            else if (type == typeof(Transform)) field.SetValue(component, Widget(component, field.Name, null));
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
        try { _fileServer.Start(); }
        catch (HttpListenerException) { _fileServer = null; return; } // another start on this machine serves the same folder; the next boot tries again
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
