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
        Parts.Clear();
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
        var windows = Child<WindowController>(scene);
        var bundles = Child<PanAssetBundle>(scene).gameObject;
        bundles.tag = "PanAssetBundle";
        Fill(Made[typeof(AssetBundleController)] = bundles.AddComponent<AssetBundleController>(), 0);
        Child<ClientEnvironmentController>(scene);
        var lt = Child<LegendaryTeam>(scene);
        var client = Child<PhotonGameClient>(scene);
        foreach (var type in new[] { typeof(LoadingController), typeof(Assets.Scripts.ConnectionHelper.ConnectionHelper), typeof(UICamera), typeof(PanAnimation),
            typeof(InformationScreenController), typeof(InventorySystemRoot), typeof(AdSalesController), typeof(CommonUIController) })
            Child(scene, type).gameObject.SetActive(true);
        windows.WindowsData = Windows.Select(w => new WindowData { WindowIdentifier = w.Key, WindowTransform = (Parts.FirstOrDefault(p => p.GetType() == w.Value) ?? Child(scene, w.Value)).transform }).ToArray();
        lt.InventorySystemRoot.InventorySlot = Slot(Prefab(typeof(InventorySystemDragDropSlot)), SlotTypes.Storage, 0).transform;
        var avatars = lt.CommonUIController.AvatarPanelController;
        avatars.AvatarIcons = new[] { 0, 1, 2, 3 }.Select(i => (Button_AvatarPanel_AvatarIcon)New(avatars.gameObject, typeof(Button_AvatarPanel_AvatarIcon), true, 1)).ToArray();
        avatars.gameObject.SetActive(false);
        foreach (var window in new MonoBehaviour[] { lt.VaultController, lt.ArmoryController })
        {
            var container = (Transform)window.GetType().GetField("InventorySlotsContainer").GetValue(window);
            container.gameObject.AddComponent<UIGrid>();
            container.parent.gameObject.AddComponent<UIScrollView>();
        }
        for (int id = 1; id <= 2; id++)
            Slot(New(lt.ArmoryController.gameObject, typeof(InventorySystemDragDropSlot), true, 1).gameObject, SlotTypes.Store, id);
        lt.VaultController.ItemUpgrade.CurrentUsedGemType = UpgradeGemTypes.Defective; // "no gem chosen yet", as each close leaves it
        var gems = lt.VaultController.ItemUpgrade.ItemUpgradeGemsWindow;
        gems.CenterOnChild.gameObject.AddComponent<UIScrollView>();
        gems.ProgressBar.gameObject.AddComponent<UISprite>();
        gems.GemAmountLabels = new[] { 0, 1, 2 }.Select(i => (UILabel)New(gems.gameObject, typeof(UILabel))).ToArray();
        gems.Gems = new[] { UpgradeGemTypes.Tier1, UpgradeGemTypes.Tier2, UpgradeGemTypes.Tier3 }.Select(gemType =>
        {
            var gem = (ItemUpgrade_Gem_OnTheScene)New(gems.CenterOnChild.gameObject, typeof(ItemUpgrade_Gem_OnTheScene), true, 2);
            gem.GemType = gemType;
            gem.GemIndex = (int)gemType - 1;
            return gem.gameObject.AddComponent<UICenterOnClick>().transform;
        }).ToArray();
        var tabs = (PanTabController)New(lt.ArmoryController.gameObject, typeof(PanTabController), true, 1);
        foreach (var tag in new[] { "Campaign", "PvP" })
            tabs.RegisterTabObject((PanTabObject)New(tabs.gameObject, typeof(PanTabObject), true, 2));
        tabs.TabObjects[0].TabTag = "Campaign";
        tabs.TabObjects[1].TabTag = "PvP";
        scene.SetActive(true);
        EngineHost.Step();

        // GameLoader's part: the data files and the heroes' character objects.
        foreach (var character in data.Settings.Characters.Values)
        {
            EngineHost.RegisterResource("Characters/" + character.CharacterType, Prefab(HeroTypes[character.CharacterType]));
            EngineHost.RegisterResource("Characters_GUI/" + character.CharacterType + "_GUI", Prefab(typeof(SkeletonAnimation)));
        }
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
    private static readonly List<Component> Parts = new List<Component>();

    /// <summary>
    /// The scene's one object with the game's component T (made, inactive, if not yet; Child<T>
    /// makes it active), with its inspector fields filled as the scene fills them (see Fill).
    /// </summary>
    private static T Child<T>(GameObject parent) where T : Component
    {
        var component = (T)Child(parent, typeof(T));
        component.gameObject.SetActive(true);
        return component;
    }

    private static Component Child(GameObject parent, System.Type type)
    {
        Component component;
        if (!Made.TryGetValue(type, out component)) Made[type] = component = New(parent, type, false, 0);
        return component;
    }

    /// <summary>
    /// A new object under the parent with the component (a button with its collider and sprite),
    /// its fields filled; an engine or NGUI object is woken before its owner (as Spine and NGUI
    /// children are ready first), the game's own object with its parent (if it is to be active).
    /// </summary>
    private static Component New(GameObject parent, System.Type type, bool active = true, int depth = 0)
    {
        var child = new GameObject(type.Name);
        child.SetActive(false);
        var component = type == typeof(Transform) ? child.transform : child.AddComponent(type);
        if (type.Name.StartsWith("Button")) child.AddComponent<BoxCollider>().gameObject.AddComponent<UISprite>();
        Fill(component, depth);
        bool own = type.Assembly == typeof(LegendaryTeam).Assembly;
        if (own) Parts.Add(component);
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
        { WindowIdentifiers.VaultItemUpgrade, typeof(Assets.Scripts.GUI.Vault.Upgrade.Window_Vault_ItemUpgrade) },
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
        Fill(prefab.AddComponent(type), 1);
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

    /// <summary>
    /// Fills the inspector fields as the scene does: a GameObject or Transform gets an object of
    /// its own (a button with a collider and sprite), an engine or NGUI component one of its own, and a field
    /// of the game's own type the scene's one of that type if there is one (LegendaryTeam's main
    /// windows and controllers are made first, inactive until opened), else a part of its own (a
    /// window part inactive).
    /// </summary>
    private static void Fill(Component component, int depth)
    {
        var fields = component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance);
        if (component is LegendaryTeam)
            foreach (var field in fields.Where(f => f.FieldType.Assembly == component.GetType().Assembly && typeof(Component).IsAssignableFrom(f.FieldType) && !f.FieldType.IsAbstract && !Made.ContainsKey(f.FieldType)))
            {
                var child = new GameObject(field.FieldType.Name);
                child.SetActive(false);
                child.transform.parent = component.transform;
                field.SetValue(component, Made[field.FieldType] = child.AddComponent(field.FieldType));
            }
        foreach (var field in fields)
        {
            var value = field.GetValue(component);
            var type = field.FieldType;
            Component made;
            if (component is LegendaryTeam && value is Component && ((Component)value).transform.parent == component.transform)
                Fill((Component)value, depth + 1);
            if ((value != null && !value.Equals(null)) || type.IsAbstract) continue;
            if (type == typeof(GameObject) || type == typeof(Transform))
            {
                made = New(component.gameObject, typeof(Transform));
                if (field.Name.Contains("Button")) made.gameObject.AddComponent<BoxCollider>().gameObject.AddComponent<UISprite>();
                field.SetValue(component, type == typeof(Transform) ? (object)made : made.gameObject);
            }
            else if (!typeof(Component).IsAssignableFrom(type)) continue;
            else if (type.Assembly != typeof(LegendaryTeam).Assembly)
                field.SetValue(component, New(component.gameObject, type));
            else if (Made.TryGetValue(type, out made))
                field.SetValue(component, made);
            else if (depth < 6)
                field.SetValue(component, New(component.gameObject, type, !type.Name.StartsWith("Window_"), depth + 1));
        }
    }

    /// <summary>A hero of the user on the server, on the party, with the items in the bag.</summary>
    private static Hero GiveHero(ServerUser user, GameData data, CharacterTypes type, params int[] items)
    {
        var hero = new Hero(data.Settings.Characters[(int)type], type.ToString()) { IsOnParty = true };
        user.Heroes.Add(hero.CharacterId, hero);
        for (int i = 0; i < items.Length; i++)
            hero.Inventory[i] = new UserItem { ItemId = items[i] };
        return hero;
    }

    /// <summary>Clicks the button of that script that is on screen, and lets the answer come.</summary>
    private static void Click<T>() where T : Component
    {
        UICamera.Click(Object.FindObjectOfType<T>().gameObject);
        EngineHost.Run(40);
    }

    [Fact]
    public void EquippingAnItemAndSwappingItBack()
    {
        Hero hero = null;
        var lt = Boot((user, data) => hero = GiveHero(user, data, CharacterTypes.Gladiator, 100, 110));
        lt.OpenWindow(LegendaryTeamWindows.Vault, true);
        Assert.True(EngineHost.RunUntil(() => lt.VaultController.gameObject.activeInHierarchy, 100));

        UICamera.Click(lt.InventorySystemRoot.InventorySlots.Find(s => s.ID == 1).gameObject);
        Click<Button_Vault_Equip>();
        Assert.Equal(100, hero.Gear[ItemTypes.Helmet].ItemId);
        Assert.Equal(100, lt.Heroes[1].Gear[ItemTypes.Helmet].ItemId);
        Assert.False(lt.Heroes[1].Inventory.ContainsKey(0));

        // The other helmet takes its place, then the first one is swapped back on.
        foreach (var worn in new[] { 110, 100 })
        {
            UICamera.Click(lt.InventorySystemRoot.InventorySlots.Find(s => s.ID == 2).gameObject);
            Click<Button_Vault_SwapItems>();
            Assert.Equal(worn, hero.Gear[ItemTypes.Helmet].ItemId);
            Assert.Equal(worn, lt.Heroes[1].Gear[ItemTypes.Helmet].ItemId);
            Assert.Equal(210 - worn, lt.Heroes[1].Inventory[1].ItemId);
        }
    }

    [Fact]
    public void SellingAnItemPaysACutOfItsPrice()
    {
        Hero hero = null;
        var lt = Boot((user, data) => hero = GiveHero(user, data, CharacterTypes.Gladiator, 104));
        lt.OpenWindow(LegendaryTeamWindows.Armory, true);
        Assert.True(EngineHost.RunUntil(() => lt.ArmoryController.gameObject.activeInHierarchy, 100));

        UICamera.Click(lt.InventorySystemRoot.InventorySlots.Find(s => s.ID == 1).gameObject);
        Click<Button_Armory_LeftButton>();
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
            hero = GiveHero(user, data, CharacterTypes.Gladiator);
            user.Data.UserStore = new List<int> { 101, 104 };
            user.Data.Gold = 150;
        });
        lt.OpenWindow(LegendaryTeamWindows.Armory, true);
        Assert.True(EngineHost.RunUntil(() => lt.ArmoryController.gameObject.activeInHierarchy, 100));

        foreach (var tab in Object.FindObjectsOfType<PanTabObject>().OrderBy(t => t.TabTag == "Campaign"))
            UICamera.Click(tab.gameObject);
        UICamera.Click(lt.InventorySystemRoot.StoreSlots.Find(s => s.ID == 1).gameObject);
        Click<Button_Armory_LeftButton>();
        Assert.Equal(101, hero.Gear[ItemTypes.Chest].ItemId);
        Assert.Equal(50, lt.UserData.Gold);
        Assert.Equal(101, lt.Heroes[1].Gear[ItemTypes.Chest].ItemId);
        EngineHost.Run(60);

        UICamera.Click(lt.InventorySystemRoot.StoreSlots.Find(s => s.ID == 1).gameObject);
        Click<Button_Armory_LeftButton>();
        Assert.Equal("NotEnoughFunds", lt.Game.LatestError);
        Assert.Empty(hero.Inventory);
        Assert.Equal(50, ServerHost.Users.Find(lt.LoginId).Data.Gold);
        Assert.Equal(50, lt.UserData.Gold);
    }

    [Fact]
    public void UpgradingAnItemWithAGem()
    {
        Hero hero = null;
        var lt = Boot((user, data) =>
        {
            hero = GiveHero(user, data, CharacterTypes.Gladiator, 100);
            user.Data.CurrentTutorialStep = (byte)TutorialSteps.Skipped;
            user.Data.MaxAchievedMapId = 15;
            user.Data.UpgradeGemSlot.UpgradeGemInventory[UpgradeGemTypes.Tier1] = 1;
            data.Settings.GameServerConstants.VaultItemUpgradeGemChances[(int)UpgradeGemTypes.Tier1] = 1f;
        });
        lt.OpenWindow(LegendaryTeamWindows.Vault, true);
        Assert.True(EngineHost.RunUntil(() => lt.VaultController.gameObject.activeInHierarchy, 100));

        UICamera.Click(lt.InventorySystemRoot.InventorySlots.Find(s => s.ID == 1).gameObject);
        Click<Button_ItemUpgrade_OpenUpgrade>();
        UICamera.Click(lt.VaultController.ItemUpgrade.ItemUpgradeGemsWindow.Gems[0].gameObject);
        Click<Button_ItemUpgrade_UpgradeItem>();
        Assert.Equal(1, hero.Inventory[0].Level);
        Assert.Equal(0, ServerHost.Users.Find(lt.LoginId).Data.UpgradeGemSlot.UpgradeGemInventory[UpgradeGemTypes.Tier1]);
        Assert.Equal(1, lt.Heroes[1].Inventory[0].Level);
    }

    [Fact]
    public void BuyingAHero()
    {
        var lt = Boot((user, data) =>
        {
            GiveHero(user, data, CharacterTypes.Gladiator);
            user.Data.Gold = 600;
        });
        var consul = lt.ConsulController;
        consul.CharacterTransformList = Enumerable.Range(0, 8).Select(i => New(consul.gameObject, typeof(Consul_Character_Script)).transform).ToList();
        lt.OpenWindow(LegendaryTeamWindows.Consul, true);
        Assert.True(EngineHost.RunUntil(() => consul.gameObject.activeInHierarchy, 100));

        // The hero is tapped on the slider, then recruited (the recruit button's action).
        consul.SliderMenuItemSelected((int)CharacterTypes.Hunter);
        consul.PurchaseHero();
        EngineHost.Run(40);
        Assert.True(ServerHost.Users.Find(lt.LoginId).Heroes.ContainsKey((int)CharacterTypes.Hunter));
        Assert.Equal(100, ServerHost.Users.Find(lt.LoginId).Data.Gold);
        Assert.Equal(100, lt.UserData.Gold);
        Assert.Contains(lt.Heroes[(int)CharacterTypes.Hunter], lt.HeroesOnParty);
    }
}
