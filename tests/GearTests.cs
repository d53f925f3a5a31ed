using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Assets.Dranolio.PanAssetBundle;
using Assets.Scripts.GUI.MainMenu.YangsChest;
using Assets.Scripts.GUI.Vault.Upgrade;
using Assets.Scripts.GUI.Window;
using LegendaryLibrary;
using LegendaryLibrary.Models.Documents.User;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Models.General.AchievementsData;
using LegendaryLibrary.Models.General.CharacterData;
using LegendaryLibrary.Models.General.GameData;
using LegendaryLibrary.Models.General.ItemData;
using LegendaryLibrary.Models.General.SkillData;
using LegendaryLibrary.Models.General.SocialData;
using LegendaryServer;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[Collection("Engine")]
public class GearTests
{
    private const string GameAddress = "localhost:5156";
    private static readonly Dictionary<Type, Component> Made = new Dictionary<Type, Component>();
    private static readonly List<Component> Parts = new List<Component>();

    /// <summary>The child windows the jobs open, each on the object of its window script.</summary>
    private static readonly Dictionary<WindowIdentifiers, Type> Windows = new Dictionary<WindowIdentifiers, Type>
    {
        { WindowIdentifiers.VaultItemComparison, typeof(Window_Vault_ItemComparison) }, { WindowIdentifiers.VaultItemInfo, typeof(Window_Vault_ItemInformation) },
        { WindowIdentifiers.ArmoryItemComparison, typeof(Window_Armory_ItemComparison) }, { WindowIdentifiers.ArmoryItemInformation, typeof(Window_Armory_ItemInformation) },
        { WindowIdentifiers.VaultItemUpgrade, typeof(Window_Vault_ItemUpgrade) }, { WindowIdentifiers.InformationScreen, typeof(InformationScreenController) },
        { WindowIdentifiers.PromoCodeWindow, typeof(Window_Store_PromoCode) }, { WindowIdentifiers.Game_WheelOfFortuneWindow, typeof(WoFController) },
        { WindowIdentifiers.ConsulCharacterInformation, typeof(Window_Consul_CharacterInformation) }, { WindowIdentifiers.YangsChestNew, typeof(YangsChestController) },
        { WindowIdentifiers.MainMenuDailyRewards, typeof(Window_MainMenu_DailyReward) },
    };

    private static readonly Dictionary<CharacterTypes, Type> HeroTypes = new Dictionary<CharacterTypes, Type>
    {
        { CharacterTypes.Gladiator, typeof(GladiatorBehaviour) }, { CharacterTypes.Hunter, typeof(HunterBehaviour) },
        { CharacterTypes.Paladin, typeof(PaladinBehaviour) }, { CharacterTypes.Priest, typeof(PriestBehaviour) }
    };

    /// <summary>
    /// The boot scene's objects with their real components (the main menu the open window), the
    /// game's data files read as GameLoader reads them, and the client logged in on the game
    /// server stand-in as a user that the server keeps with the given set-up.
    /// </summary>
    private static LegendaryTeam Boot(Action<ServerUser, GameData> setUp, [CallerFilePath] string here = null)
    {
        EngineHost.Reset();
        Made.Clear();
        Parts.Clear();
        var files = Path.Combine(Path.GetDirectoryName(here), "../002_Assets/FileServer/legendary_LiveServer/1/");
        Func<string, ByteStream> file = name => new ByteStream(File.ReadAllBytes(files + name + ".bytes"), true);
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
        foreach (var type in new[] { typeof(MainMenuController), typeof(LoadingController), typeof(Assets.Scripts.ConnectionHelper.ConnectionHelper), typeof(UICamera),
            typeof(PanAnimation), typeof(InventorySystemRoot), typeof(AdSalesController), typeof(CommonUIController) })
            Child(scene, type).gameObject.SetActive(true);
        windows.WindowsData = Windows.Select(w => new WindowData { WindowIdentifier = w.Key, WindowTransform = (Parts.FirstOrDefault(p => p.GetType() == w.Value) ?? Child(scene, w.Value)).transform }).ToArray();
        foreach (var window in windows.WindowsData)
        {
            window.WindowTransform.parent = scene.transform;
            window.WindowTransform.gameObject.SetActive(false);
        }
        // What the scene holds beyond the scripts' fields: slots, icons, grids, tabs, gems, button scripts.
        lt.InventorySystemRoot.InventorySlot = Slot(Prefab(typeof(InventorySystemDragDropSlot)), SlotTypes.Storage, 0).transform;
        for (int id = 1; id <= 2; id++)
            Slot(New(lt.ArmoryController.gameObject, typeof(InventorySystemDragDropSlot), true, 1).gameObject, SlotTypes.Store, id);
        foreach (Transform container in new[] { lt.VaultController.InventorySlotsContainer, lt.ArmoryController.InventorySlotsContainer })
        {
            container.gameObject.AddComponent<UIGrid>();
            container.parent.gameObject.AddComponent<UIScrollView>();
        }
        var tabs = (PanTabController)New(lt.ArmoryController.gameObject, typeof(PanTabController), true, 1);
        foreach (var tag in new[] { "Campaign", "PvP" })
            tabs.RegisterTabObject((PanTabObject)New(tabs.gameObject, typeof(PanTabObject), true, 2));
        tabs.TabObjects[0].TabTag = "Campaign";
        tabs.TabObjects[1].TabTag = "PvP";
        var avatars = lt.CommonUIController.AvatarPanelController;
        avatars.AvatarIcons = Enumerable.Range(0, 4).Select(i => (Button_AvatarPanel_AvatarIcon)New(avatars.gameObject, typeof(Button_AvatarPanel_AvatarIcon), true, 1)).ToArray();
        avatars.gameObject.SetActive(false);
        lt.CommonUIController.ButtonAddCrystal.AddComponent<Button_CommonUI_AddCurrency>();
        foreach (var button in new[] { InformationScreenButtons.Left, InformationScreenButtons.Right })
        {
            var screen = lt.InformationScreenController;
            var respond = (button == InformationScreenButtons.Left ? screen.ButtonLeft : screen.ButtonRight).gameObject.AddComponent<Button_InformationScreen_Respond>();
            respond.ButtonType = button;
            Fill(respond, 1);
        }
        lt.VaultController.ItemUpgrade.CurrentUsedGemType = UpgradeGemTypes.Defective; // "no gem chosen yet", as each close leaves it
        var gems = lt.VaultController.ItemUpgrade.ItemUpgradeGemsWindow;
        gems.CenterOnChild.gameObject.AddComponent<UIScrollView>();
        gems.ProgressBar.gameObject.AddComponent<UISprite>();
        gems.GemAmountLabels = Enumerable.Range(0, 3).Select(i => (UILabel)New(gems.gameObject, typeof(UILabel))).ToArray();
        gems.Gems = new[] { UpgradeGemTypes.Tier1, UpgradeGemTypes.Tier2, UpgradeGemTypes.Tier3 }.Select(gemType =>
        {
            var gem = (ItemUpgrade_Gem_OnTheScene)New(gems.CenterOnChild.gameObject, typeof(ItemUpgrade_Gem_OnTheScene), true, 2);
            gem.GemType = gemType;
            gem.GemIndex = (int)gemType - 1;
            return gem.gameObject.AddComponent<UICenterOnClick>().transform;
        }).ToArray();
        scene.SetActive(true);
        EngineHost.Step();

        // GameLoader's part: the data files and the heroes' character objects.
        var settings = data.Settings;
        foreach (var character in settings.Characters.Values)
        {
            var hero = Prefab(HeroTypes[character.CharacterType]);
            if (character.CharacterType == CharacterTypes.Gladiator) // its first skill, under its own id
                ((LegendarySkill)hero.AddComponent<GladiatorAxeString>()).SkillId = character.CharacterId;
            EngineHost.RegisterResource("Characters/" + character.CharacterType, hero);
            EngineHost.RegisterResource("Characters_GUI/" + character.CharacterType + "_GUI", Prefab(typeof(SkeletonAnimation)));
        }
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
        lt.Achievements = BaseAchievement.DeserializeDictionary(file("achievements"));

        // The log-in's part: the user's id and secret from the master server, then the game server.
        lt.LoginId = user.Id;
        lt.Secret = user.Secret;
        lt.Game.AuthenticationCompleted += lt.AuthenticationCompleted;
        client.Initialize(user.Id, GameAddress);
        Assert.True(EngineHost.RunUntil(() => lt.UserData != null, 100));
        EngineHost.Run(30);
        return lt;
    }

    /// <summary>The scene's one object with the game's component T, active (made if not yet).</summary>
    private static T Child<T>(GameObject parent) where T : Component
    {
        var component = (T)Child(parent, typeof(T));
        component.gameObject.SetActive(true);
        return component;
    }

    private static Component Child(GameObject parent, Type type)
    {
        Component component;
        if (!Made.TryGetValue(type, out component)) Made[type] = component = New(parent, type, false);
        return component;
    }

    /// <summary>
    /// A new object under the parent with the component (a button with its collider and sprite),
    /// its fields filled; an engine or NGUI object is woken before its owner (as Spine and NGUI
    /// children are ready first), the game's own object with its parent (if it is to be active).
    /// </summary>
    private static Component New(GameObject parent, Type type, bool active = true, int depth = 0)
    {
        var child = new GameObject(type.Name);
        child.SetActive(false);
        var component = type == typeof(Transform) ? child.transform : child.AddComponent(type);
        if (type.Name.StartsWith("Button")) child.AddComponent<BoxCollider>().gameObject.AddComponent<UISprite>();
        Fill(component, depth);
        bool own = type.Assembly == typeof(LegendaryTeam).Assembly;
        if (own) Parts.Add(component);
        else child.SetActive(true);
        child.transform.parent = parent.transform;
        child.SetActive(active);
        return component;
    }

    /// <summary>A prefab (out of the scene) of a slot, row or character: its script with its fields filled, and a collider.</summary>
    private static GameObject Prefab(Type type)
    {
        var prefab = new GameObject(type.Name);
        prefab.SetActive(false);
        prefab.AddComponent<BoxCollider>();
        Fill(prefab.AddComponent(type), 1);
        EngineHost.RegisterResource("Prefabs/" + type.Name, prefab);
        prefab.SetActive(true);
        return prefab;
    }

    private static InventorySystemDragDropSlot Slot(GameObject slot, SlotTypes type, int id)
    {
        New(slot, typeof(UISprite)).name = "Icon_Item";
        var script = slot.GetComponent<InventorySystemDragDropSlot>();
        script.SlotType = type;
        script.ID = id;
        return script;
    }

    /// <summary>
    /// Fills the inspector fields as the scene does: a list or array is empty, not null (as Unity
    /// loads it); a GameObject or Transform gets an object of its own (a button with a collider
    /// and sprite), an engine or NGUI component one of its own; a field of the game's own type
    /// gets the scene's one of that type if there is one (LegendaryTeam's main windows and
    /// controllers are made first, inactive until opened), else a part of its own (a window part
    /// inactive).
    /// </summary>
    private static void Fill(Component component, int depth)
    {
        var own = typeof(LegendaryTeam).Assembly;
        var fields = component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance);
        if (component is LegendaryTeam)
            foreach (var field in fields.Where(f => f.FieldType.Assembly == own && typeof(Component).IsAssignableFrom(f.FieldType) && !f.FieldType.IsAbstract && !Made.ContainsKey(f.FieldType)))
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
            else if (type.IsArray)
                field.SetValue(component, Array.CreateInstance(type.GetElementType(), 0));
            else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                field.SetValue(component, Activator.CreateInstance(type));
            else if (!typeof(Component).IsAssignableFrom(type)) continue;
            else if (type.Assembly != own)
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

    private static UserData Kept(LegendaryTeam lt) { return ServerHost.Users.Find(lt.LoginId).Data; }

    private static void Open(LegendaryTeam lt, LegendaryTeamWindows window, Component controller)
    {
        lt.OpenWindow(window, true);
        Assert.True(EngineHost.RunUntil(() => controller.gameObject.activeInHierarchy, 100));
    }

    /// <summary>Clicks the button of that script that is on screen, and lets the answer come.</summary>
    private static void Click<T>() where T : Component { Click(Object.FindObjectOfType<T>()); }

    private static void Click(Component button)
    {
        UICamera.Click(button.gameObject);
        EngineHost.Run(40);
    }

    /// <summary>The Hunter tapped on the consul's slider, then recruited (the recruit button's action).</summary>
    private static void RecruitHunter(LegendaryTeam lt)
    {
        var consul = lt.ConsulController;
        consul.CharacterTransformList = Enumerable.Range(0, 8).Select(i => New(consul.gameObject, typeof(Consul_Character_Script)).transform).ToList();
        Open(lt, LegendaryTeamWindows.Consul, consul);
        consul.SliderMenuItemSelected((int)CharacterTypes.Hunter);
        consul.PurchaseHero();
        EngineHost.Run(40);
    }

    [Fact]
    public void EquippingAnItemAndSwappingItBack()
    {
        Hero hero = null;
        var lt = Boot((user, data) => hero = GiveHero(user, data, CharacterTypes.Gladiator, 100, 110));
        Open(lt, LegendaryTeamWindows.Vault, lt.VaultController);
        Click(lt.InventorySystemRoot.InventorySlots.Find(s => s.ID == 1));
        Click<Button_Vault_Equip>();
        Assert.Equal(100, hero.Gear[ItemTypes.Helmet].ItemId);
        Assert.Equal(100, lt.Heroes[1].Gear[ItemTypes.Helmet].ItemId);
        Assert.False(lt.Heroes[1].Inventory.ContainsKey(0));

        // The other helmet takes its place, then the first one is swapped back on.
        foreach (var worn in new[] { 110, 100 })
        {
            Click(lt.InventorySystemRoot.InventorySlots.Find(s => s.ID == 2));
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
        Open(lt, LegendaryTeamWindows.Armory, lt.ArmoryController);
        Click(lt.InventorySystemRoot.InventorySlots.Find(s => s.ID == 1));
        Click<Button_Armory_LeftButton>();
        Assert.Empty(hero.Inventory);
        Assert.Equal(50, Kept(lt).Gold);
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
        Open(lt, LegendaryTeamWindows.Armory, lt.ArmoryController);
        foreach (var tab in Object.FindObjectsOfType<PanTabObject>().OrderBy(t => t.TabTag == "Campaign"))
            UICamera.Click(tab.gameObject);
        Click(lt.InventorySystemRoot.StoreSlots.Find(s => s.ID == 1));
        Click<Button_Armory_LeftButton>();
        Assert.Equal(101, hero.Gear[ItemTypes.Chest].ItemId); // bought, and worn as the window's toggle asks
        Assert.Equal(50, lt.UserData.Gold);
        Assert.Equal(101, lt.Heroes[1].Gear[ItemTypes.Chest].ItemId);
        EngineHost.Run(60);

        Click(lt.InventorySystemRoot.StoreSlots.Find(s => s.ID == 1));
        Click<Button_Armory_LeftButton>();
        Assert.True(WindowController.Instance.IsWindowOpened(WindowIdentifiers.InsufficentFunds)); // gold to buy is offered
        Assert.Empty(hero.Inventory);
        Assert.Equal(50, Kept(lt).Gold);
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
        Open(lt, LegendaryTeamWindows.Vault, lt.VaultController);
        Click(lt.InventorySystemRoot.InventorySlots.Find(s => s.ID == 1));
        Click<Button_ItemUpgrade_OpenUpgrade>();
        UICamera.Click(lt.VaultController.ItemUpgrade.ItemUpgradeGemsWindow.Gems[0].gameObject);
        Click<Button_ItemUpgrade_UpgradeItem>();
        Assert.Equal(1, hero.Inventory[0].Level);
        Assert.Equal(0, Kept(lt).UpgradeGemSlot.UpgradeGemInventory[UpgradeGemTypes.Tier1]);
        Assert.Equal(1, lt.Heroes[1].Inventory[0].Level);
    }

    [Fact]
    public void UpgradingASkill_AndResettingTheSkills()
    {
        Hero hero = null;
        var lt = Boot((user, data) =>
        {
            hero = GiveHero(user, data, CharacterTypes.Gladiator);
            hero.Level = 5;
            hero.UnspentSkillPoints = 2;
            user.Data.Gold = 1000;
        });
        var skills = lt.SkillsController;
        skills.SkillIcons = Enumerable.Range(0, 2).Select(i => (Button_Skills_SkillIcon)New(skills.gameObject, typeof(Button_Skills_SkillIcon))).ToArray();
        Fill(skills.ResetSkillsButtonTransform.gameObject.AddComponent<Button_Skills_ResetSkills>(), 1);
        // Its skills register when its character first comes on, as in the fights before.
        lt.Characters[hero.CharacterId].gameObject.SetActive(true);
        EngineHost.Step();
        lt.Characters[hero.CharacterId].gameObject.SetActive(false);
        Open(lt, LegendaryTeamWindows.Skills, skills);

        // The hero's first skill (its own id) is selected and takes the point.
        Click<Button_Skills_UpgradeSkill>();
        Assert.Equal(2, hero.SpentSkillPoints[hero.CharacterId]);
        Assert.Equal(1, hero.UnspentSkillPoints);
        Assert.Equal(2, lt.Heroes[hero.CharacterId].SpentSkillPoints[hero.CharacterId]);

        // Reset, paid in gold (the first reset costs nothing).
        Click<Button_Skills_ResetSkills>();
        Click(lt.InformationScreenController.ButtonLeft);
        Assert.Equal(1, hero.SpentSkillPoints[hero.CharacterId]);
        Assert.Equal(2, hero.UnspentSkillPoints);
        Assert.Equal(2, lt.Heroes[hero.CharacterId].UnspentSkillPoints);
        Assert.Equal(1000, lt.UserData.Gold);
    }

    [Fact]
    public void BuyingAHero()
    {
        var lt = Boot((user, data) =>
        {
            GiveHero(user, data, CharacterTypes.Gladiator);
            user.Data.Gold = 600;
        });
        RecruitHunter(lt);
        Assert.True(ServerHost.Users.Find(lt.LoginId).Heroes.ContainsKey((int)CharacterTypes.Hunter));
        Assert.Equal(100, Kept(lt).Gold);
        Assert.Equal(100, lt.UserData.Gold);
        Assert.Contains(lt.Heroes[(int)CharacterTypes.Hunter], lt.HeroesOnParty);
    }

    [Fact]
    public void AStorePurchaseThatComesBackUnpaidGrantsNothing()
    {
        var lt = Boot((user, data) =>
        {
            GiveHero(user, data, CharacterTypes.Gladiator);
            user.Data.Crystal = 7;
        });
        Assert.IsType<AndroidPayment>(lt.Payment); // the Android build's payment
        foreach (var product in lt.StoreController.AllStoreItemInfos.Values)
            GoogleIAB.StandInAddSku(new GoogleSkuInfo { productId = product.SkusId, price = "$1.99", priceAmountMicros = 1990000, priceCurrencyCode = "USD" });
        var slot = Prefab(typeof(Button_Store_BuyItem));
        slot.SetActive(false);
        lt.StoreController.SlotStoreObjectToCreate = slot;
        lt.StoreController.ContainerObject.AddComponent<UIGrid>();
        lt.StoreController.GetDataFromStore(true); // as the main menu's first start does after log-in
        lt.OpenWindow(LegendaryTeamWindows.Store, true);
        Assert.True(EngineHost.RunUntil(() => Object.FindObjectOfType<Button_Store_BuyItem>() != null, 100));

        Click<Button_Store_BuyItem>();
        EngineHost.Run(60);
        Assert.Equal(Loc.Get("InformationScreen_Store_Payment_Fail").ToUpper(CommonUIController.UserCultereInfo), lt.InformationScreenController.TwoLineText.text);
        Assert.False(lt.Payment.IsTransactionInProgress);
        Assert.Equal(7, lt.UserData.Crystal);
        Assert.Equal(7, Kept(lt).Crystal);
    }

    [Fact]
    public void APromoCodeIsSent_AndAnEmptyOneIsNot()
    {
        var lt = Boot((user, data) => GiveHero(user, data, CharacterTypes.Gladiator));
        var window = (Window_Store_PromoCode)Made[typeof(Window_Store_PromoCode)];
        New(window.gameObject, typeof(Button_Store_ClaimPromeCode));
        Click(New(lt.gameObject, typeof(Button_Store_OpenPromeCode)));

        Click<Button_Store_ClaimPromeCode>();
        Assert.Equal(Loc.InformationScreen_EmptyPromoCode, window.LabelError.text);

        window.InputPromeCode.value = "GEAR-2024";
        Click<Button_Store_ClaimPromeCode>();
        Assert.NotEqual(Loc.InformationScreen_EmptyPromoCode, window.LabelError.text); // the server's answer
        Assert.True(window.LabelError.transform.parent.gameObject.activeSelf);
    }

    [Fact]
    public void SpinningTheWheelOfFortune()
    {
        var lt = Boot((user, data) =>
        {
            GiveHero(user, data, CharacterTypes.Gladiator);
            user.Data.WoFDailySpin = 1;
            var gold = data.Settings.WoFPrizes.First(prize => prize.Value.Type == WoFPrizeTypes.Currency);
            data.Settings.WoFPrizes.Clear();
            data.Settings.WoFPrizes.Add(gold.Key, gold.Value); // the wheel stops on gold
        });
        // The wheel's collider on layer 21 under the pointer, its reward window hidden until a
        // prize comes, the main camera, and the gesture manager that reads the touches.
        var wheel = lt.MainMenuController.WoFController;
        wheel.WheelAnimation.gameObject.layer = 21;
        wheel.WheelAnimation.gameObject.AddComponent<BoxCollider>().size = Vector3.one * 10000;
        wheel.RewardWindow.gameObject.SetActive(false);
        New(lt.gameObject, typeof(Camera)).gameObject.tag = "MainCamera";
        New(lt.gameObject, typeof(VallarixGestureManager));
        // The main menu's wheel button opens this window once the wheel's assets are loaded.
        WindowController.Instance.OpenChildWindow(WindowIdentifiers.Game_WheelOfFortuneWindow, true);
        EngineHost.Run(40);

        foreach (var touch in new[] { TouchPhase.Began, TouchPhase.Moved, TouchPhase.Ended })
        {
            Input.SetTouches(new Touch { phase = touch, position = new Vector2(0, 100 * (int)touch) });
            EngineHost.Step();
        }
        Input.SetTouches();
        EngineHost.Run(40);
        var kept = Kept(lt);
        Assert.Equal(1, kept.WoFTotalSpins);
        Assert.Equal(0, kept.WoFDailySpin);
        Assert.Equal(0, lt.UserData.WoFDailySpin);
        Assert.Equal(kept.WoFWheelPos, lt.UserData.WoFWheelPos);

        // Once the wheel stops, the prize is shown and counted.
        Assert.True(EngineHost.RunUntil(() => wheel.RewardWindow.gameObject.activeSelf, 900));
        Assert.True(kept.Gold > 0);
        Assert.Equal(kept.Gold, lt.UserData.Gold);
    }

    [Fact]
    public void OpeningYangsChest()
    {
        var lt = Boot((user, data) =>
        {
            GiveHero(user, data, CharacterTypes.Gladiator);
            user.Data.YangChestSlot.LastClaimedChestIndex = -1;
            data.Settings.YangsChestRewards[0].RewardType = GiftTypes.Gold; // the first chest holds 40 gold
            data.Settings.YangsChestRewards[0].Amount = 40;
        });
        var row = Prefab(typeof(YangsChestScrollViewItem));
        Fill(row.GetComponent<YangsChestScrollViewItem>().ClaimButtonGameObject.AddComponent<Button_YangsChest_Claim>(), 2);
        lt.YangsChestController.YangsChestItemPrefab = row.transform;
        Click<Button_MainMenu_YangsChest>();

        Click<Button_YangsChest_Claim>();
        Assert.Equal(0, Kept(lt).YangChestSlot.LastClaimedChestIndex);
        Assert.Equal(0, lt.UserData.YangChestSlot.LastClaimedChestIndex);
        Assert.Equal(40, Kept(lt).Gold);
        Assert.Equal(40, lt.UserData.Gold);
    }

    [Fact]
    public void ClaimingADailyReward()
    {
        var lt = Boot((user, data) =>
        {
            GiveHero(user, data, CharacterTypes.Gladiator);
            user.Data.LastLoggedOn = DateTime.UtcNow.AddDays(-1);
            user.Data.ConsecutiveLogins = 7;
            user.Data.CurrentTutorialStep = (byte)TutorialSteps.Skipped;
            data.DailyRewards = new[] { (100, 0), (500, 5) };
        });
        var window = (Window_MainMenu_DailyReward)Made[typeof(Window_MainMenu_DailyReward)];
        window.DaySprites = Enumerable.Range(0, 5).Select(i => (UISprite)New(window.gameObject, typeof(UISprite))).ToArray();
        foreach (var day in window.DaySprites) New(day.gameObject, typeof(Transform)).name = "Lock";
        window.CheckSprites = window.DaySprites.Select(day => (UISprite)New(day.gameObject, typeof(UISprite))).ToArray();
        window.DayLabels = window.DaySprites.Select(day => (UILabel)New(day.gameObject, typeof(UILabel))).ToArray();
        Click<Assets.Scripts.GUI.MainMenu.ButtonMainMenuOpenDailyRewardWindow>();

        Click<Button_DailyReward_Collect>();
        Assert.Equal(5, lt.UserData.ConsecutiveLogins); // the day shown stops at the fifth
        Assert.Equal(500, lt.UserData.Gold); // the last day's reward, as the streak goes on
        Assert.Equal(5, lt.UserData.Crystal);
        Assert.Equal(500, Kept(lt).Gold);

        // The same day, the reward is not there again.
        Click<Assets.Scripts.GUI.MainMenu.ButtonMainMenuOpenDailyRewardWindow>();
        Assert.False(window.CollectButton.gameObject.activeSelf);
    }

    [Fact]
    public void AnAchievementProgressesToItsClaim()
    {
        var lt = Boot((user, data) =>
        {
            GiveHero(user, data, CharacterTypes.Gladiator);
            user.Data.Gold = 600;
            user.Data.CurrentTutorialStep = (byte)TutorialSteps.Skipped;
        });
        // The game's achievements hold one for recruiting a Hunter (the data file has only stage ones).
        lt.Achievements.Add("recruit_hunter", new RecruitAHeroAchievement
        {
            AchievementID = "recruit_hunter", AchievementType = AchievementType.Recruit, CharacterType = CharacterTypes.Hunter, StableProgress = 1,
            AchievementPoint = 10, RewardType = GiftTypes.Gold, RewardAmount = 50, AchievementName = "Achievement_RecruitHunter", AchievementDesc = "Achievement_RecruitHunter_Desc"
        });
        New(lt.CommonUIController.AchievementSlider, typeof(AchievementSlider)).name = "SliderItem";
        lt.AddOrInstantiateAchievementController(); // as the main menu does once the user is in
        RecruitHunter(lt);
        Assert.Equal(-1, lt.UserData.AchievementProgress["recruit_hunter"]);

        // Claimed from the goals window.
        var goals = lt.GoalsController.GoalsScrollView;
        goals.ScrollViewItemPrefab = Prefab(typeof(GoalsScrollViewItem)).transform;
        var row = goals.ScrollViewItemPrefab.GetComponent<GoalsScrollViewItem>();
        row.FacebookShare.gameObject.AddComponent<BoxCollider>();
        row.CollectObjects.gameObject.AddComponent<BoxCollider>();
        goals.Grid.cellHeight = 100;
        goals.Panel.baseClipRegion = new Vector4(0, 0, 500, 500);
        lt.OpenWindow(LegendaryTeamWindows.Goals, true);
        Assert.True(EngineHost.RunUntil(() => Object.FindObjectOfType<GoalsScrollViewItem>() != null, 100));
        var index = AchievementController.Current.CompletedAndOnProgressAchievementsList.FindIndex(a => a.AchievementID == "recruit_hunter");
        Click(Object.FindObjectsOfType<GoalsScrollViewItem>().Single(item => item.Index == index).CollectObjects);
        Assert.Equal(-2, Kept(lt).AchievementProgress["recruit_hunter"]);
        Assert.Equal(-2, lt.UserData.AchievementProgress["recruit_hunter"]);
    }
}
