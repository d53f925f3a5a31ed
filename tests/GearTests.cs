using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Assets.Dranolio.PanAssetBundle;
using Assets.Scripts.GUI.Window;
using LegendaryLibrary;
using LegendaryLibrary.Models.Documents.User;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Models.General.CharacterData;
using LegendaryLibrary.Models.General.GameData;
using LegendaryLibrary.Models.General.ItemData;
using LegendaryLibrary.Models.General.SkillData;
using LegendaryServer;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class GearTests
{
    private const string GameAddress = "localhost:5156";

    /// <summary>
    /// The boot scene's objects with their real components, the game's data files read as
    /// GameLoader reads them, and the client logged in on the game server stand-in as a user
    /// that the server keeps with the given set-up.
    /// </summary>
    private static LegendaryTeam Boot(System.Action<ServerUser, GameData> setUp, [CallerFilePath] string here = null)
    {
        EngineHost.Reset();
        Made.Clear();
        var log = new StreamWriter("/tmp/gear-log.txt") { AutoFlush = true }; System.Console.SetOut(log);
        var files = Path.Combine(Path.GetDirectoryName(here), "../002_Assets/FileServer/legendary_LiveServer/1/");
        System.Func<string, ByteStream> file = name => new ByteStream(File.ReadAllBytes(files + name + ".bytes"), true);
        var data = new GameData { Settings = new GameSettings(file("gamesettings")), Items = Item.DeserializeDictionary(file("items")) };
        ServerHost.Start("localhost:5155", GameAddress, data);
        var user = ServerHost.Users.Create("Gear", PlatformTypes.Guest);
        user.Secret = "secret";
        setUp(user, data);

        var scene = new GameObject("Scene");
        scene.SetActive(false);
        var bundles = Child<PanAssetBundle>(scene).gameObject;
        bundles.tag = "PanAssetBundle";
        Fill(Made[typeof(AssetBundleController)] = bundles.AddComponent<AssetBundleController>(), true);
        Child<ClientEnvironmentController>(scene);
        var windows = Child<WindowController>(scene);
        windows.WindowsData = new WindowData[Windows.Count];
        int index = 0;
        foreach (var window in Windows)
        {
            var script = Make(scene, window.Value, false);
            Fill(script, true);
            windows.WindowsData[index++] = new WindowData { WindowIdentifier = window.Key, WindowTransform = script.transform };
        }
        var lt = Child<LegendaryTeam>(scene);
        var client = Child<PhotonGameClient>(scene);
        foreach (var type in new[] { typeof(LoadingController), typeof(Assets.Scripts.ConnectionHelper.ConnectionHelper), typeof(UICamera), typeof(PanAnimation), typeof(InformationScreenController) })
            Make(scene, type, true);
        Child<InventorySystemRoot>(scene).InventorySlot = Slot(Prefab(typeof(InventorySystemDragDropSlot)), SlotTypes.Storage, 0).transform;
        Child<AdSalesController>(scene);
        var ui = Child<CommonUIController>(scene);
        ui.EnergyPanelController.AddButton.gameObject.AddComponent<BoxCollider>();
        Child<AvatarPanelController>(scene).AvatarIcons = new[] { 0, 1, 2, 3 }.Select(i => (Button_AvatarPanel_AvatarIcon)New(ui.AvatarPanelController.gameObject, typeof(Button_AvatarPanel_AvatarIcon))).ToArray();
        ui.AvatarPanelController.gameObject.SetActive(false);
        foreach (var window in new MonoBehaviour[] { Child<VaultController>(scene), Child<ArmoryController>(scene) })
        {
            var container = (Transform)window.GetType().GetField("InventorySlotsContainer").GetValue(window);
            container.gameObject.AddComponent<UIGrid>();
            container.parent.gameObject.AddComponent<UIScrollView>();
            window.gameObject.SetActive(false);
        }
        for (int id = 1; id <= 2; id++)
            Slot(New(lt.ArmoryController.gameObject, typeof(InventorySystemDragDropSlot)).gameObject, SlotTypes.Store, id);
        scene.SetActive(true);
        EngineHost.Step();

        // GameLoader's part: the data files and the heroes' character objects.
        foreach (var character in data.Settings.Characters.Values)
            EngineHost.RegisterResource("Characters/" + character.CharacterType, Prefab(HeroTypes[character.CharacterType]));
        var settings = data.Settings;
        lt.BaseStats = settings.BaseStats;
        lt.UpgradeStats = settings.UpgradeStats;
        lt.WoFPrizes = settings.WoFPrizes;
        lt.AdSalesController.PanAdSales.Advertisements = settings.AdSales;
        lt.GameServerConstants = settings.GameServerConstants;
        lt.YangChestRewards = settings.YangsChestRewards;
        lt.InstantiateCharacters(settings.Characters);
        lt.Enemies = settings.Enemies;
        lt.ExperienceTable = settings.ExperienceTable;
        lt.StoreController.AllStoreItemInfos = StoreItemInfo.DeserializePremiumProductItemsDictionary(settings.PremiumProducts);
        lt.Items = data.Items;
        lt.SkillInfos = SkillInfo.DeserializeDictionary(file("skillinfo"));
        lt.Achievements = LegendaryLibrary.Models.General.AchievementsData.BaseAchievement.DeserializeDictionary(file("achievements"));

        // The log-in's part: the user's id and secret from the master server, then the game server.
        lt.LoginId = user.Id;
        lt.Secret = user.Secret;
        lt.Game.AuthenticationCompleted += lt.AuthenticationCompleted;
        client.Initialize(user.Id, GameAddress);
        Assert.True(EngineHost.RunUntil(() => lt.UserData != null, 100));
        EngineHost.Run(30);
        return lt;
    }

    private static readonly Dictionary<System.Type, Component> Made = new Dictionary<System.Type, Component>();

    /// <summary>
    /// The scene's one object with the game's component T, active, with its inspector fields
    /// filled as the scene fills them (see Fill); a window, or a main window or controller that
    /// LegendaryTeam references, stays inactive until it is asked for or opened.
    /// </summary>
    private static T Child<T>(GameObject parent) where T : Component { return (T)Make(parent, typeof(T), true); }

    private static Component Make(GameObject parent, System.Type type, bool asked, bool active = false)
    {
        Component component;
        if (type.Assembly != typeof(LegendaryTeam).Assembly) return New(parent, type);
        if (!Made.TryGetValue(type, out component)) Made[type] = component = New(parent, type, active);
        if (asked)
        {
            Fill(component, true);
            component.gameObject.SetActive(true);
        }
        return component;
    }

    /// <summary>
    /// A new object under the parent with the component (a button with its collider and sprite), its engine
    /// and NGUI fields filled; an
    /// engine or NGUI object is woken before its owner (as Spine and NGUI children are ready
    /// first), the game's own object with its parent (if it is to be active).
    /// </summary>
    private static Component New(GameObject parent, System.Type type, bool active = true)
    {
        var child = new GameObject(type.Name);
        child.SetActive(false);
        var component = type == typeof(Transform) ? child.transform : child.AddComponent(type);
        if (type.Name.StartsWith("Button")) child.AddComponent<BoxCollider>().gameObject.AddComponent<UISprite>();
        Fill(component, false);
        bool own = type.Assembly == typeof(LegendaryTeam).Assembly;
        if (!own) child.SetActive(true);
        child.transform.parent = parent.transform;
        child.SetActive(active);
        return component;
    }

    /// <summary>The child windows the jobs open, each on the object of its window script.</summary>
    private static readonly Dictionary<WindowIdentifiers, System.Type> Windows = new Dictionary<WindowIdentifiers, System.Type>
    {
        { WindowIdentifiers.VaultItemComparison, typeof(Window_Vault_ItemComparison) }, { WindowIdentifiers.VaultItemInfo, typeof(Window_Vault_ItemInformation) },
        { WindowIdentifiers.ArmoryItemComparison, typeof(Window_Armory_ItemComparison) }, { WindowIdentifiers.ArmoryItemInformation, typeof(Window_Armory_ItemInformation) },
    };

    private static readonly Dictionary<CharacterTypes, System.Type> HeroTypes = new Dictionary<CharacterTypes, System.Type>
    {
        { CharacterTypes.Gladiator, typeof(GladiatorBehaviour) }, { CharacterTypes.Hunter, typeof(ThrowerBehaviour) },
        { CharacterTypes.Paladin, typeof(PaladinBehaviour) }, { CharacterTypes.Priest, typeof(PriestBehaviour) }
    };

    /// <summary>A prefab (out of the scene) of a slot or character: its script with the engine and NGUI fields filled, and a collider.</summary>
    private static GameObject Prefab(System.Type type)
    {
        var prefab = new GameObject(type.Name);
        prefab.SetActive(false);
        prefab.AddComponent<BoxCollider>();
        Fill(prefab.AddComponent(type), false);
        EngineHost.RegisterResource("Prefabs/" + type.Name, prefab);
        prefab.SetActive(true);
        return prefab;
    }

    /// <summary>An inventory, store or equipment slot: its icon child, type and id.</summary>
    private static InventorySystemDragDropSlot Slot(GameObject slot, SlotTypes type, int id)
    {
        New(slot, typeof(UISprite)).name = "Icon_Item";
        var script = slot.GetComponent<InventorySystemDragDropSlot>();
        script.SlotType = type;
        script.ID = id;
        return script;
    }

    private static void Fill(Component component, bool fillOwn)
    {
        foreach (var field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            var value = field.GetValue(component);
            if ((value != null && !value.Equals(null)) || field.FieldType.IsAbstract) continue;
            if (field.FieldType == typeof(GameObject) || field.FieldType == typeof(Transform))
            {
                var made = Make(component.gameObject, typeof(Transform), false);
                if (field.Name.Contains("Button")) made.gameObject.AddComponent<BoxCollider>();
                field.SetValue(component, field.FieldType == typeof(Transform) ? (object)made : made.gameObject);
            }
            else if (typeof(Component).IsAssignableFrom(field.FieldType) && (fillOwn || field.FieldType.Assembly != typeof(LegendaryTeam).Assembly))
                field.SetValue(component, Make(component.gameObject, field.FieldType, false, !(component is LegendaryTeam) && !field.FieldType.Name.StartsWith("Window_")));
        }
    }

    /// <summary>A hero of the user on the server, on the party, wearing the first item and holding the others in the bag.</summary>
    private static Hero GiveHero(ServerUser user, GameData data, CharacterTypes type, params int[] items)
    {
        var hero = new Hero(data.Settings.Characters[(int)type], type.ToString()) { IsOnParty = true };
        user.Heroes.Add(hero.CharacterId, hero);
        for (int i = 0; i < items.Length; i++)
            if (i == 0) hero.Gear[data.Items[items[i]].ItemType] = new UserItem { ItemId = items[i] };
            else hero.Inventory[i - 1] = new UserItem { ItemId = items[i] };
        return hero;
    }

    private static void Click<T>() where T : Component
    {
        UICamera.Click(Make(new GameObject(), typeof(T), true).gameObject);
        EngineHost.Run(10);
    }

    [Fact]
    public void EquippingAnItemAndSwappingItBack()
    {
        Hero hero = null;
        var lt = Boot((user, data) => hero = GiveHero(user, data, CharacterTypes.Gladiator, 100, 110));
        lt.OpenWindow(LegendaryTeamWindows.Vault, true);
        Assert.True(EngineHost.RunUntil(() => lt.VaultController.gameObject.activeInHierarchy, 100));
        var slot = lt.InventorySystemRoot.InventorySlots.Find(s => s.ID == 1);

        UICamera.Click(slot.gameObject);
        Click<Button_Vault_Equip>();
        Assert.Equal(110, hero.Gear[ItemTypes.Helmet].ItemId);
        Assert.Equal(100, hero.Inventory[0].ItemId);
        Assert.Equal(110, lt.Heroes[1].Gear[ItemTypes.Helmet].ItemId);

        UICamera.Click(slot.gameObject);
        Click<Button_Vault_Equip>();
        Assert.Equal(100, hero.Gear[ItemTypes.Helmet].ItemId);
        Assert.Equal(110, lt.Heroes[1].Inventory[0].ItemId);
    }

    [Fact]
    public void SellingAnItemPaysACutOfItsPrice()
    {
        Hero hero = null;
        var lt = Boot((user, data) => hero = GiveHero(user, data, CharacterTypes.Gladiator, 100, 104));
        lt.OpenWindow(LegendaryTeamWindows.Armory, true);
        Assert.True(EngineHost.RunUntil(() => lt.ArmoryController.gameObject.activeInHierarchy, 100));

        System.Console.WriteLine("DEBUG slots " + string.Join(",", lt.InventorySystemRoot.InventorySlots.Select(s => s.ID + ":" + (s.ItemInfo == null ? "-" : s.ItemInfo.ItemId.ToString()) + ":" + s.gameObject.activeInHierarchy)) + " window " + lt.CurrentWindow);
        InventorySystemRoot.SlotPressed += (i, t, p) => System.Console.WriteLine("DEBUG pressed " + i + " " + t);
        UICamera.Click(lt.InventorySystemRoot.InventorySlots.Find(s => s.ID == 1).gameObject);
        System.Console.WriteLine("DEBUG flags " + lt.InventorySystemRoot.DisableSlotClick + lt.InventorySystemRoot.DisableSellItemClick + (lt.InventorySystemRoot.ForcedSlotToClick != null) + " same " + (lt.InventorySystemRoot.InventorySlots.Find(s => s.ID == 1).GetComponent<InventorySystemDragDropSlot>().SlotType));
        System.Console.WriteLine("DEBUG sel " + lt.ArmoryController.SelectedInventoryId + " buy " + lt.ArmoryController.IsBuyOperation);
        PhotonGameClient.OperationResponseReceived += (code, r, ok) => System.Console.WriteLine("DEBUG response " + code + " " + r.ReturnCode);
        var b = Make(new GameObject(), typeof(Button_Armory_LeftButton), true);
        System.Console.WriteLine("DEBUG button " + b.gameObject.activeInHierarchy + " " + ((MonoBehaviour)b).enabled);
        UICamera.Click(b.gameObject);
        EngineHost.Run(10);
        System.Console.WriteLine("DEBUG err " + lt.Game.LatestError);
        Assert.Empty(hero.Inventory);
        Assert.Equal(50, ServerHost.Users.Find(lt.LoginId).Data.Gold);
        Assert.Equal(50, lt.UserData.Gold);
        Assert.Empty(lt.Heroes[1].Inventory);
    }

    [Fact]
    public void BuyingAnItemWithGold_AndRefusedWithoutEnoughGold()
    {
        Hero hero = null;
        var lt = Boot((user, data) =>
        {
            hero = GiveHero(user, data, CharacterTypes.Gladiator, 100);
            user.Data.UserStore = new List<int> { 101, 104 };
            user.Data.Gold = 150;
        });
        lt.OpenWindow(LegendaryTeamWindows.Armory, true);
        Assert.True(EngineHost.RunUntil(() => lt.ArmoryController.gameObject.activeInHierarchy, 100));

        UICamera.Click(lt.InventorySystemRoot.StoreSlots.Find(s => s.ID == 1).gameObject);
        Click<Button_Armory_LeftButton>();
        Assert.Equal(101, hero.Inventory[0].ItemId);
        Assert.Equal(50, lt.UserData.Gold);
        EngineHost.Run(60);

        UICamera.Click(lt.InventorySystemRoot.StoreSlots.Find(s => s.ID == 1).gameObject);
        Click<Button_Armory_LeftButton>();
        Assert.Single(hero.Inventory);
        Assert.Equal(50, ServerHost.Users.Find(lt.LoginId).Data.Gold);
        Assert.Equal(50, lt.UserData.Gold);
    }
}
