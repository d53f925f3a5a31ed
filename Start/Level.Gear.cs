// The start's main level, gear, store and rewards: the vault's and armory's slots, tabs and buttons, the item upgrade's gems, skills, consul, store, promo code, wheel, Yang's chest, daily reward and goals; goblin's spoils and the energy window; the heroes' vault figures (Characters_GUI/<type>_GUI).
using System.Linq;
using Assets.Scripts.GUI.MainMenu.YangsChest;
using Assets.Scripts.GUI.Window;
using LegendaryLibrary.Models.Documents.User;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Models.General.ItemData;
using UnityEngine;

public static partial class Program
{
    static partial void BuildGear(LegendaryTeam lt)
    {
        // The main menu's buttons to the gear windows.
        var menu = lt.MainMenuController;
        menu.VaultButton.TargetWindow = LegendaryTeamWindows.Vault;
        menu.ArmoryButton.TargetWindow = LegendaryTeamWindows.Armory;
        menu.ConsulButton.TargetWindow = LegendaryTeamWindows.Consul;
        menu.GoalsButton.TargetWindow = LegendaryTeamWindows.Goals;
        menu.SkillsButton.TargetWindow = LegendaryTeamWindows.Skills;
        Button<Button_MainMenu_WheelOfFortuneOpen>(menu.transform);
        menu.YangsChestButtonAnimationController.transform.parent = menu.YangsChestButton.transform;
        var addCrystal = Add<Button_CommonUI_AddCurrency>(lt.CommonUIController.ButtonAddCrystal);
        addCrystal.transform.parent = Get<WindowController>().ResourceBarCurrencyTransform; // on the currency bar
        addCrystal.gameObject.AddComponent<UISprite>();
        addCrystal.CurrencyType = PaymentTypes.Crystal;

        // The bag's slot (a prefab the vault and armory fill their grids with), the vault's worn
        // gear slots, the armory's shelf and its two tabs; each grid in a scroll view.
        var root = lt.InventorySystemRoot;
        root.InventorySlot = Slot(GearPrefab<InventorySystemDragDropSlot>("Prefabs/InventorySlot"), SlotTypes.Storage, 0).transform;
        foreach (ItemTypes type in new[] { ItemTypes.Helmet, ItemTypes.Chest, ItemTypes.Hand, ItemTypes.Leg, ItemTypes.Weapon, ItemTypes.Neck, ItemTypes.OffHandRange })
        {
            var slot = Slot(Part<InventorySystemDragDropSlot>(lt.VaultController.transform), SlotTypes.Equipment, (int)type);
            slot.ItemType = type;
            slot.EquipmentSlotPlace = EquipmentSlotPlaces.Vault;
        }
        for (int id = 1; id <= 2; id++)
            Slot(Part<InventorySystemDragDropSlot>(lt.ArmoryController.transform), SlotTypes.Store, id);
        foreach (var container in new[] { lt.VaultController.InventorySlotsContainer, lt.ArmoryController.InventorySlotsContainer })
        {
            var scrollView = Node("ScrollView", container.parent).AddComponent<UIScrollView>();
            container.parent = scrollView.transform;
            container.gameObject.AddComponent<UIGrid>();
        }
        // The vault's and armory's expand buttons: a tap asks to make the bag bigger.
        foreach (var expand in new[] { lt.VaultController.ExpandInventoryButton, lt.ArmoryController.ExpandInventoryButton })
            expand.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(InventorySystemRoot.FireExpandInventoryButtonPressed));
        // The armory's renewal buttons, named as the tutorial finds them, and its way to the vault.
        lt.ArmoryController.FreeRenewalButton.name = "Button_RenewItems_ForFree";
        lt.ArmoryController.PaidRenewalButton.name = "Button_RenewItems_Paid";
        Add<Button_Armory_GoVault>(lt.ArmoryController.GoToVaultButton.gameObject);
        var tabs = Part<PanTabController>(lt.ArmoryController.transform);
        foreach (var tag in new[] { "Campaign", "PvP" })
        {
            var tab = Part<PanTabObject>(tabs.transform);
            tab.gameObject.AddComponent<BoxCollider>();
            Fill(tab, 1);
            tab.TabTag = tag;
            tabs.TabObjects.Add(tab);
        }
        var avatars = lt.CommonUIController.AvatarPanelController;
        avatars.AvatarIcons = Enumerable.Range(0, 4).Select(i =>
        {
            var icon = Button<Button_AvatarPanel_AvatarIcon>(avatars.transform);
            icon.Index = i; // its place in the panel, as the scene numbers them
            return icon;
        }).ToArray();
        // The switch between party and reserve heroes, with its tooltip that it retitles.
        UnityEngine.Object.Destroy(avatars.ChangeAvatarButton.gameObject);
        avatars.ChangeAvatarButton = Button<Button_AvatarPanel_ChangeAvatarIcons>(avatars.transform);
        Add<ShowToolTip>(avatars.ChangeAvatarButton.gameObject);

        var vault = lt.VaultController;

        // The item upgrade's gems, on a centring scroll view, "no gem chosen yet".
        vault.ItemUpgrade.CurrentUsedGemType = UpgradeGemTypes.Defective;
        var gems = vault.ItemUpgrade.ItemUpgradeGemsWindow;
        gems.CenterOnChild.gameObject.AddComponent<UIScrollView>();
        gems.ProgressBar.gameObject.AddComponent<UISprite>();
        gems.GemAmountLabels = Enumerable.Range(0, 3).Select(i => Node("GemAmount", gems.transform).AddComponent<UILabel>()).ToArray();
        gems.Gems = new[] { UpgradeGemTypes.Tier1, UpgradeGemTypes.Tier2, UpgradeGemTypes.Tier3 }.Select(gemType =>
        {
            var gem = Part<ItemUpgrade_Gem_OnTheScene>(gems.CenterOnChild.transform);
            gem.gameObject.AddComponent<BoxCollider>();
            Fill(gem, 1);
            gem.GemType = gemType;
            gem.GemIndex = (int)gemType - 1;
            return gem.gameObject.AddComponent<UICenterOnClick>().transform;
        }).ToArray();
        // The gem's buttons: make (on the window), boost and cancel (shown while it is made), claim, the boost window's opener;
        // the gems window is a child window of its own, as the select-gem button opens it; the boost window.
        Add<Button_ItemUpgrade_BoostGem>(gems.GemBoostButtonTransform.gameObject);
        Add<Button_ItemUpgrade_CancelCreateGem>(gems.GemCancelButtonTransform.gameObject);
        Button<Button_ItemUpgrade_ClaimGem>(gems.transform);
        Button<Button_ItemUpgrade_BoostUpgrade>(gems.transform);
        Add<Button_ItemUpgrade_SelectGem>(vault.ItemUpgrade.ButtonSelectGem.gameObject);
        AddWindow(WindowIdentifiers.VaultUpgradeItemGems, gems.transform);
        var boost = Part<Window_ItemUpgrade_BoostUpgrade>();
        Fill(boost, 1);
        AddWindow(WindowIdentifiers.Window_ItemUpgrade_BoostUpgrade, boost.transform);

        // The item upgrade's select-item button where the tutorial finds it by name, and the item picker it opens.
        vault.ItemUpgrade.name = "ItemUpgrade";
        vault.ItemUpgrade.ButtonSelectItem.transform.parent = Node("CurrentItem", vault.ItemUpgrade.transform).transform;
        vault.ItemUpgrade.ButtonSelectItem.name = "Button_SelectItem";
        AddWindow(WindowIdentifiers.VaultUpgradeItemInventory, vault.UpgradeItemInventory.transform);
        // The vault's way to the item picker and to the armory; the upgrade window's own buttons of the vault (upgrade, by
        // gold or crystals, again, exit); the item window's equip script on its equip button, and the item windows' equip
        // buttons named as the item lesson finds them.
        Button<Button_Vault_OpenUpgrade>(vault.transform);
        Add<Button_Vault_GoArmory>(vault.GoToArmoryButton.gameObject);
        foreach (var payment in new[] { PaymentTypes.Gold, PaymentTypes.Crystal })
            Button<Button_Vault_UpgradeItem>(vault.ItemUpgrade.transform).PaymentType = payment;
        Button<Button_Vault_UpgradeAgain>(vault.ItemUpgrade.transform);
        Button<Button_Vault_ExitUpgrade>(vault.ItemUpgrade.transform);
        Add<Button_Vault_EquipItem>(Get<Window_Vault_ItemInformation>().EquipButton.gameObject);
        Get<Window_Vault_ItemInformation>().EquipButton.name = Get<Window_Vault_ItemComparison>().EquipButton.name = "Button_ItemInfo_Equip";

        // Skills: an icon a skill, the reset button.
        var skills = lt.SkillsController;
        skills.SkillIcons = Enumerable.Range(0, 2).Select(i => Button<Button_Skills_SkillIcon>(skills.transform)).ToArray();
        Node("Count", menu.SkillsExclamation).AddComponent<UILabel>(); // the main menu's count of unspent points
        Add<Button_Skills_ResetSkills>(skills.ResetSkillsButtonTransform.gameObject).gameObject.AddComponent<UISprite>();
        Fill(skills.ResetSkillsButtonTransform.GetComponent<Button_Skills_ResetSkills>(), 1);
        skills.ResetSkillsButtonTransform.name = "Button_RestartSkill"; // as the skill lesson finds it

        // The consul's slider: a figure a hero, centred by a tap (the centred one's tap opens its information window, whose
        // left button recruits it), and the recruit button.
        var consul = lt.ConsulController;
        consul.CenterOnChild.transform.parent = consul.ScrollView.transform;
        consul.CharacterTransformList = Enumerable.Range(0, 8).Select(i =>
        {
            var figure = Part<Consul_Character_Script>(consul.CenterOnChild.transform);
            figure.gameObject.AddComponent<BoxCollider>();
            figure.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(() => consul.SliderMenuItemSelected(figure.CharacterIndex)));
            return figure.transform;
        }).ToList();
        Button<Button_CharacterInformation_Left>(Window(WindowIdentifiers.ConsulCharacterInformation)).name = "Button_Left";
        Button<Button_CharacterInformation_Right>(Window(WindowIdentifiers.ConsulCharacterInformation)).name = "Button_Right";
        var recruit = Part<UIButton>(consul.transform);
        recruit.name = "Button_Consul_Recruit";
        recruit.onClick.Add(new EventDelegate(consul, "PurchaseHero"));

        // The store: its row prefab, the grid, the promo code's buttons.
        var store = lt.StoreController;
        store.SlotStoreObjectToCreate = GearPrefab<Button_Store_BuyItem>("Prefabs/StoreSlot").gameObject;
        store.SlotStoreObjectToCreate.SetActive(false); // a row wakes once its product is set
        store.ContainerObject.AddComponent<UIGrid>();
        Button<Button_Store_OpenPromeCode>(store.transform);
        var promoCode = Window(WindowIdentifiers.PromoCodeWindow);
        Button<Button_Store_ClaimPromeCode>(promoCode);
        promoCode.GetComponent<Window_Store_PromoCode>().LabelError.transform.parent = Node("ErrorPanel", promoCode).transform;
        // The store's switch between its crystal and gold stores, its free-fund button, the special offers' packs (shut until the
        // store shows an offer on them).
        Button<Button_Store_ChangeStore>(store.transform);
        store.FreeFundLabel.transform.parent = Button<Button_Store_FreeFundClicked>(store.transform).transform;
        foreach (var pack in new[] { store.StarterPack0, store.StarterPack1, store.StarterPack2 })
        {
            pack.SetActive(false);
            Fill(Add<Button_Store_SpecialOffer>(pack), 1);
        }
        // The gold bar's add button and the free-gold offer it opens; the main menu's special offer (its opener shut until an
        // offer starts), its window with the buy button.
        Button<Assets.Scripts.GUI.CommonUI.Button_CommonUI_AddGolds>(Get<WindowController>().ResourceBarCurrencyTransform);
        var freeGolds = Node(WindowIdentifiers.FreeGoldsOffer.ToString(), _level).transform;
        Button<Button_Store_FreeFundClicked>(freeGolds);
        AddWindow(WindowIdentifiers.FreeGoldsOffer, freeGolds);
        Button<Button_MainMenu_BuyCurrentOffer>(menu.transform);
        var openOffer = Button<Assets.Scripts.GUI.MainMenu.SpecialOffer.Button_MainMenu_OpenSpecialOffer>(menu.transform);
        openOffer.gameObject.SetActive(false);
        var offer = menu.SpecialOfferController.SpecialOfferWindow.transform;
        Button<Assets.Scripts.GUI.MainMenu.SpecialOffer.Button_SpecialOffer_Buy>(offer);
        AddWindow(WindowIdentifiers.WINDOW_SPECIAL_OFFER, offer);
        // The data's one special offer (MinorPack): its opener and its panel in the window (the offer's price and contents,
        // with the store's payment events while it shows), from registration for three days.
        var minorPack = Node(LegendaryLibrary.Models.General.GameData.PremiumProductType.MinorPack.ToString(), offer);
        minorPack.SetActive(false);
        var minorPackPanel = Add<SpecialOffer>(minorPack);
        minorPackPanel.PremiumProductType = LegendaryLibrary.Models.General.GameData.PremiumProductType.MinorPack;
        Fill(minorPackPanel, 1);
        menu.SpecialOfferController.OfferVisualsData = new[]
        {
            new Assets.Scripts.GUI.MainMenu.SpecialOffer.SpecialOfferController.SpecialOfferVisualData
            {
                PremiumProductType = LegendaryLibrary.Models.General.GameData.PremiumProductType.MinorPack,
                Button = openOffer, OfferTransform = minorPack.transform, ShowAfterHours = 0, ShowForHours = 72
            }
        };

        // The wheel: its collider on layer 21 under the pointer, the reward window shut until a
        // prize comes, and the gesture manager that reads the touches.
        var wheel = menu.WoFController;
        wheel.WheelAnimation.gameObject.layer = 21;
        wheel.WheelAnimation.GetComponent<BoxCollider>().size = Vector3.one * 10000;
        wheel.RewardWindow.gameObject.SetActive(false);
        Button<Button_Claim_Click>(wheel.RewardWindow);
        Part<VallarixGestureManager>();

        // Yang's chest: its row prefab with the claim button.
        var chest = lt.YangsChestController;
        var row = GearPrefab<YangsChestScrollViewItem>("Prefabs/YangsChestItem");
        Add<Button_YangsChest_Claim>(row.ClaimButtonGameObject).gameObject.AddComponent<UISprite>();
        Fill(row.ClaimButtonGameObject.GetComponent<Button_YangsChest_Claim>(), 2);
        chest.YangsChestItemPrefab = row.transform;
        // The window that offers to sell an item for a hero the user lacks, with its sell button; the new loot's window.
        var sell = Node(WindowIdentifiers.ChoseToSellWindow.ToString(), _level).transform;
        Button<Button_YangsChest_LeftButton>(sell);
        AddWindow(WindowIdentifiers.ChoseToSellWindow, sell);
        AddWindow(WindowIdentifiers.LootNew, Node(WindowIdentifiers.LootNew.ToString(), _level).transform);

        // The achievements' banner closes by a tap.
        Button<AchievementInGameOperations>(lt.CommonUIController.AchievementSlider.transform);

        // The daily reward's five days, each with its lock, check and label.
        var daily = (Window_MainMenu_DailyReward)Level[typeof(Window_MainMenu_DailyReward)];
        daily.DaySprites = Enumerable.Range(0, 5).Select(i => Node("Day" + (i + 1), daily.transform).AddComponent<UISprite>()).ToArray();
        foreach (var day in daily.DaySprites) Node("Lock", day.transform);
        daily.CheckSprites = daily.DaySprites.Select(day => Node("Check", day.transform).AddComponent<UISprite>()).ToArray();
        daily.DayLabels = daily.DaySprites.Select(day => Node("Label", day.transform).AddComponent<UILabel>()).ToArray();

        // Goals: the list's cell height and clip region.
        var goals = lt.GoalsController.GoalsScrollView;
        goals.Grid.cellHeight = 100;
        goals.Panel.baseClipRegion = new Vector4(0, 0, 500, 500);

        // The child windows of the gear area beyond the core's table.
        AddWindow(WindowIdentifiers.InsufficentFunds, lt.InsufficentGold.transform);
        AddWindow(WindowIdentifiers.InformationScreenInsufficientCrystal, lt.InsufficentCrystal.transform);

        // The information screen's yes, no and close buttons; the watch-a-video button of the not-enough-energy window.
        var information = lt.InformationScreenController;
        Button<Button_InformationScreen_Yes>(information.Buttons);
        Button<Button_InformationScreen_No>(information.Buttons);
        foreach (var payment in new[] { PaymentTypes.Gold, PaymentTypes.Crystal }) // a gold-or-crystal question's answers
            Button<InformationScreenPaymentTypeButton>(information.Buttons).PaymentType = payment;
        Button<InformationScreenCloseButton>(information.transform);
        Button<Button_InformationScreen_WatchAVideo>(lt.InsufficentEnergy.transform);

        // The victory's item tooltip: its equip (buy) and sell buttons, the sell price's label on its button.
        var victory = lt.GameController.VictoryScreenScript;
        Add<Button_ItemTooltip_Equip>(victory.OfflineTooltipBuyItemButton.gameObject).transform.parent = victory.OfflineItemTooltipTransform;
        Add<Button_ItemTooltip_Sell>(victory.OfflineTooltipSellButton.gameObject).transform.parent = victory.OfflineItemTooltipTransform;
        victory.OfflineTooltipSellButtonLabel.transform.parent = victory.OfflineTooltipSellButton;

        // The achievements' screen of a won stage (the fight's, with its continue button: Level.Windows.cs), shut until a won
        // stage opens it, is the victory's slider screen: its cards, each an achievement the stage moved on, with its claim
        // button; the continue button shows once a card's bar is filled.
        var achievements = lt.GameController.AchievementSliderScreenTransform;
        achievements.gameObject.SetActive(false);
        var sliderScreen = achievements.gameObject.AddComponent<Window_Game_AchievementSliderScreen>();
        Fill(sliderScreen, 1);
        sliderScreen.ContinueButtonTransform = achievements.GetComponentInChildren<Button_AchievementSliderScreen_Continue>(true).transform;
        sliderScreen.SliderTransforms = Enumerable.Range(0, 3).Select(i =>
        {
            var card = Part<Game_AchievementSlider>(sliderScreen.Grid.transform);
            card.gameObject.AddComponent<BoxCollider>();
            Fill(card, 1);
            card.index = i;
            Add<Button_AchievementSliderScreen_ClaimAchievement>(card.ClaimButton.gameObject);
            return card.transform;
        }).ToArray();
        UnityEngine.Object.Destroy(victory.SliderScreen.gameObject);
        victory.SliderScreen = sliderScreen;
        victory.AchievementScreenTransform = achievements;

        BuildSpoilsAndEnergy(lt);
    }

    // Goblin's spoils: the map's opener, its window with the offer's item slots, the previous offer's button and the buy
    // button; the energy window (the add-more button's) with its refill; the consul's next and previous upgrade buttons.
    static void BuildSpoilsAndEnergy(LegendaryTeam lt)
    {
        var spoils = lt.MapController.GoblinsSpoilController;
        AddWindow(WindowIdentifiers.GoblinSpoil, spoils.transform);
        TapArea<Assets.Scripts.GUI.Map.Button_Map_OpenGoblinsSpoil>(lt.MapController.GoblinSpoilButton.transform);
        spoils.ItemSlots = Enumerable.Range(0, 3).Select(i =>
        {
            var slot = Filled<GoblinsSpoil_ItemSlot>(spoils.transform);
            slot.gameObject.AddComponent<BoxCollider>();
            return slot;
        }).ToArray();
        spoils.PreviousButton.NavigateTo = Assets.Scripts.GUI.GoblinsSpoils.Button_GoblinsSpoil_Navigation.Navigation.Previous;
        Button<Assets.Scripts.GUI.GoblinsSpoils.Button_GoblinsSpoil_Buy>(spoils.transform);

        AddWindow(WindowIdentifiers.InformationScreenInsufficientEnergy, lt.InsufficentEnergy.transform);

        var information = Window(WindowIdentifiers.ConsulCharacterInformation);
        Button<Button_CharacterInformation_NextUpgrade>(information);
        Button<Button_CharacterInformation_PreviousUpgrade>(information);
    }

    static partial void RegisterGearPrefabs()
    {
        // A hero's figure in the vault's item windows: its Spine skeleton.
        foreach (var hero in new[] { "Gladiator", "Hunter", "Paladin", "Priest" })
            GearPrefab<SkeletonAnimation>("Characters_GUI/" + hero + "_GUI");
    }

    // A prefab (out of the scene, where Resources.Load finds it) of the component, its fields filled, with a collider.
    static T GearPrefab<T>(string path) where T : Component
    {
        var prefab = new GameObject(typeof(T).Name);
        prefab.SetActive(false);
        prefab.AddComponent<BoxCollider>();
        var component = prefab.AddComponent<T>();
        if (Own(typeof(T))) Fill(component, 1);
        EngineHost.RegisterResource(path, prefab);
        return component;
    }

    // A bag, worn gear or shelf slot, with its item icon.
    static InventorySystemDragDropSlot Slot(InventorySystemDragDropSlot slot, SlotTypes type, int id)
    {
        Node("Icon_Item", slot.transform).AddComponent<UISprite>();
        if (slot.GetComponent<BoxCollider>() == null) slot.gameObject.AddComponent<BoxCollider>();
        if (slot.transform.root == _level) Fill(slot, 1);
        slot.SlotType = type;
        slot.ID = id;
        return slot;
    }
}
