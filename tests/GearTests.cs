using System;
using System.Linq;
using Assets.Scripts.GUI.MainMenu.YangsChest;
using Assets.Scripts.GUI.Vault.Upgrade;
using Assets.Scripts.GUI.Window;
using LegendaryLibrary.Models.Documents.User;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Models.General.CharacterData;
using LegendaryLibrary.Models.General.ItemData;
using LegendaryLibrary.Models.General.SocialData;
using LegendaryLibrary.Photon.Operations;
using LegendaryServer;
using UnityEngine;
using Xunit;

/// <summary>The gear, store and reward jobs: each from the start's log-in, by taps.</summary>
[Collection("Engine")]
public class GearTests
{
    /// <summary>A hero of the user on the server, on the party, with the items in the bag.</summary>
    private static Hero GiveHero(ServerUser user, CharacterTypes type, params int[] items)
    {
        var hero = new Hero(ServerHost.Users.Data.Settings.Characters[(int)type], type.ToString()) { IsOnParty = true };
        user.Heroes.Add(hero.CharacterId, hero);
        for (int i = 0; i < items.Length; i++)
            hero.Inventory[i] = new UserItem { ItemId = items[i] };
        return hero;
    }

    /// <summary>The store, by the currency bar's add-crystal button.</summary>
    private static void OpenStore(LegendaryTeam lt)
    {
        Jobs.Tap(lt.CommonUIController.ButtonAddCrystal.GetComponent<Button_CommonUI_AddCurrency>());
    }

    private static InventorySystemDragDropSlot BagSlot(int id)
    {
        return LegendaryTeam.Instance.InventorySystemRoot.InventorySlots.Find(s => s.ID == id);
    }

    /// <summary>The bag's expand button, answered gold (the question's left), then crystals (its right), each refused by its window, closed by the close button.</summary>
    private static void ExpansionRefused(LegendaryTeam lt, Transform expand)
    {
        foreach (var (answer, refusal) in new[] { (lt.InformationScreenController.ButtonLeft, (Component)lt.InsufficentGold), (lt.InformationScreenController.ButtonRight, lt.InsufficentCrystal) })
        {
            Jobs.Tap(expand);
            Jobs.Tap(answer);
            Assert.True(refusal.gameObject.activeInHierarchy);
            Jobs.Tap(WindowController.Instance.CloseButtonTransform);
            Assert.False(refusal.gameObject.activeInHierarchy);
        }
    }

    [Fact]
    public void EquippingAnItem_SwappingIt_AndTakingItOff()
    {
        Hero hero = null;
        LegendaryLibrary.Models.General.GameData.GameServerConstants constants = null;
        var user = Jobs.LogIn("gear", u =>
        {
            hero = GiveHero(u, CharacterTypes.Gladiator, 100, 110);
            GiveHero(u, CharacterTypes.Priest).IsOnParty = false;
            constants = ServerHost.Users.Data.Settings.GameServerConstants;
            u.Data.Gold = (u.Data.MaximumInventorySlotSize / 3 - 1) * constants.VaultExpandInventoryPriceGoldMultiplier; // one expansion's price
        });
        var lt = LegendaryTeam.Instance;
        Jobs.Tap(lt.MainMenuController.VaultButton);
        Assert.True(lt.VaultController.gameObject.activeInHierarchy);
        Jobs.Tap(BagSlot(1));
        Jobs.Tap<Button_Vault_Equip>();
        Assert.Equal(100, hero.Gear[ItemTypes.Helmet].ItemId);
        Assert.Equal(100, lt.Heroes[1].Gear[ItemTypes.Helmet].ItemId);
        Assert.False(lt.Heroes[1].Inventory.ContainsKey(0));

        // The other helmet takes its place, then the first one is swapped back on.
        foreach (var worn in new[] { 110, 100 })
        {
            Jobs.Tap(BagSlot(2));
            Jobs.Tap<Button_Vault_SwapItems>();
            Assert.Equal(worn, hero.Gear[ItemTypes.Helmet].ItemId);
            Assert.Equal(worn, lt.Heroes[1].Gear[ItemTypes.Helmet].ItemId);
            Assert.Equal(210 - worn, lt.Heroes[1].Inventory[1].ItemId);
        }

        // Taken off from its worn slot, it lands in the first free bag slot.
        Jobs.Tap(lt.InventorySystemRoot.EquipmentSlots.Find(s => s.ItemType == ItemTypes.Helmet && s.EquipmentSlotPlace == EquipmentSlotPlaces.Vault));
        Assert.True(WindowController.Instance.IsWindowOpened(WindowIdentifiers.VaultItemInfo));
        Jobs.Tap<Button_Vault_Equip>();
        Assert.False(hero.Gear.ContainsKey(ItemTypes.Helmet));
        Assert.Equal(100, hero.Inventory[0].ItemId);
        Assert.False(lt.Heroes[1].Gear.ContainsKey(ItemTypes.Helmet));
        Assert.Equal(100, lt.Heroes[1].Inventory[0].ItemId);

        // The avatar panel's switch shows the reserve heroes.
        var avatars = lt.CommonUIController.AvatarPanelController;
        Jobs.Tap(avatars.ChangeAvatarButton);
        Assert.Equal(AvatarPanelStates.InActiveHeroes, avatars.CurrentAvatarPanelState);

        // The bag's expand button: a step of slots bought for gold (the question's left), then refused for too little gold and crystals.
        var slots = user.Data.MaximumInventorySlotSize + constants.VaultInventoryUpgradeStepSize;
        Jobs.Tap(lt.VaultController.ExpandInventoryButton);
        Jobs.Tap(lt.InformationScreenController.ButtonLeft, 100);
        Assert.Equal((slots, slots, 0, 0), (user.Data.MaximumInventorySlotSize, lt.UserData.MaximumInventorySlotSize, user.Data.Gold, lt.UserData.Gold));
        Assert.Equal(slots, lt.VaultController.InventorySlotsContainer.childCount);
        Assert.True(EngineHost.RunUntil(() => !lt.CommonUIController.IsAnimationWorking, 300));
        ExpansionRefused(lt, lt.VaultController.ExpandInventoryButton);
        Assert.Equal(slots, user.Data.MaximumInventorySlotSize);
    }

    [Fact]
    public void SellingAnItemPaysACutOfItsPrice()
    {
        Hero hero = null;
        var user = Jobs.LogIn("gear", u => hero = GiveHero(u, CharacterTypes.Gladiator, 104));
        var lt = LegendaryTeam.Instance;
        Jobs.Tap(lt.MainMenuController.ArmoryButton);
        Jobs.Tap(BagSlot(1));
        Jobs.Tap<Button_Armory_LeftButton>();
        Assert.Empty(hero.Inventory);
        Assert.Equal(50, user.Data.Gold);
        Assert.Equal(50, lt.UserData.Gold);
        Assert.Empty(lt.Heroes[1].Inventory);
    }

    [Fact]
    public void BuyingAnItemWithGold_AndRefusedWithoutEnoughGold()
    {
        Hero hero = null;
        var user = Jobs.LogIn("gear", u =>
        {
            hero = GiveHero(u, CharacterTypes.Gladiator);
            u.Data.UserStore = new System.Collections.Generic.List<int> { 101, 104 };
            u.Data.Gold = 150;
        });
        var lt = LegendaryTeam.Instance;
        Jobs.Tap(lt.MainMenuController.ArmoryButton);
        foreach (var tab in new[] { "PvP", "Campaign" }) // the shelf shows a tab's items
            Jobs.Tap(lt.ArmoryController.GetComponentsInChildren<PanTabObject>().Single(t => t.TabTag == tab));
        Jobs.Tap(lt.InventorySystemRoot.StoreSlots.Find(s => s.ID == 1));
        Jobs.Tap<Button_Armory_LeftButton>();
        Assert.Equal(101, hero.Gear[ItemTypes.Chest].ItemId); // bought, and worn as the window's toggle asks
        Assert.Equal(50, lt.UserData.Gold);
        Assert.Equal(101, lt.Heroes[1].Gear[ItemTypes.Chest].ItemId);
        EngineHost.Run(60);

        Jobs.Tap(lt.InventorySystemRoot.StoreSlots.Find(s => s.ID == 1));
        Jobs.Tap<Button_Armory_LeftButton>();
        Assert.True(WindowController.Instance.IsWindowOpened(WindowIdentifiers.InsufficentFunds)); // gold to buy is offered
        Assert.True(lt.InsufficentGold.gameObject.activeInHierarchy);
        Assert.Empty(hero.Inventory);
        Assert.Equal(50, user.Data.Gold);
        Assert.Equal(50, lt.UserData.Gold);
        // The refusal closes by the close button, back to the item's window; that closed too, an item opens its window again.
        Jobs.Tap(WindowController.Instance.CloseButtonTransform);
        Assert.False(lt.InsufficentGold.gameObject.activeInHierarchy);
        Assert.Equal(WindowIdentifiers.ArmoryItemComparison, WindowController.Instance.CurrentWindowIdentifier);
        Jobs.Tap(WindowController.Instance.CloseButtonTransform);
        Jobs.Tap(lt.InventorySystemRoot.StoreSlots.Find(s => s.ID == 1));
        Assert.Equal(WindowIdentifiers.ArmoryItemComparison, WindowController.Instance.CurrentWindowIdentifier);

        // The armory's expand button, with too little gold and crystals for a step of slots.
        Jobs.Tap(WindowController.Instance.CloseButtonTransform);
        var slots = user.Data.MaximumInventorySlotSize;
        ExpansionRefused(lt, lt.ArmoryController.ExpandInventoryButton);
        Assert.Equal((slots, slots, 50), (user.Data.MaximumInventorySlotSize, lt.UserData.MaximumInventorySlotSize, user.Data.Gold));
    }

    [Fact]
    public void MakingAGem_CancellingIt_MakingItAgainAndClaimingIt_ThenUpgradingAnItemWithIt()
    {
        Hero hero = null;
        var user = Jobs.LogIn("gear", u =>
        {
            hero = GiveHero(u, CharacterTypes.Gladiator, 100);
            u.Data.CurrentTutorialStep = (byte)TutorialSteps.Skipped; // the item upgrade opens past the tutorial (Ended stands below its step) and from the fifteenth stage on
            u.Data.MaxAchievedMapId = 15;
            u.Data.Gold = 100;
        });
        var lt = LegendaryTeam.Instance;
        var gems = lt.VaultController.ItemUpgrade.ItemUpgradeGemsWindow;
        Jobs.Tap(lt.MainMenuController.VaultButton);
        Jobs.Tap(BagSlot(1));
        Jobs.Tap<Button_ItemUpgrade_OpenUpgrade>();
        Jobs.Tap(gems.Gems[0]);

        // Made, then cancelled by its button and the question's yes.
        Jobs.Tap(gems.ProduceGemButton);
        Assert.Equal(UpgradeGemTypes.Tier1, user.Data.UpgradeGemSlot.UpgradeGemType);
        Assert.True(EngineHost.RunUntil(() => gems.GemCancelButtonTransform.gameObject.activeInHierarchy, 300));
        Jobs.Tap(gems.GemCancelButtonTransform.GetComponent<Button_ItemUpgrade_CancelCreateGem>());
        Jobs.Tap<Button_InformationScreen_Yes>();
        Jobs.Tap<InformationScreenCloseButton>();
        Assert.Equal(UpgradeGemTypes.None, user.Data.UpgradeGemSlot.UpgradeGemType);
        Assert.Equal(UpgradeGemTypes.None, lt.UserData.UpgradeGemSlot.UpgradeGemType);
        Assert.True(EngineHost.RunUntil(() => !gems.GemCancelButtonTransform.gameObject.activeInHierarchy && !lt.CommonUIController.IsAnimationWorking, 300));
        Assert.Equal(user.Data.Gold, lt.UserData.Gold);

        // Made again, and claimed by its button once its time has passed.
        Jobs.Tap(gems.ProduceGemButton);
        Assert.Equal(UpgradeGemTypes.Tier1, user.Data.UpgradeGemSlot.UpgradeGemType);
        Assert.True(EngineHost.RunUntil(() => !lt.CommonUIController.IsAnimationWorking, 300));
        Jobs.Tap<Button_ItemUpgrade_BoostUpgrade>(); // the boost's window, left unused
        Assert.True(WindowController.Instance.IsWindowOpened(WindowIdentifiers.UpgradeUsePoint));
        Jobs.Tap(WindowController.Instance.CloseButtonTransform);
        Assert.False(WindowController.Instance.IsWindowOpened(WindowIdentifiers.UpgradeUsePoint));
        user.Data.UpgradeGemSlot.CompleteAt = DateTime.UtcNow.AddSeconds(-1);
        Jobs.Tap<Button_ItemUpgrade_ClaimGem>();
        Assert.Equal(1, user.Data.UpgradeGemSlot.UpgradeGemInventory[UpgradeGemTypes.Tier1]);
        Assert.Equal(1, lt.UserData.UpgradeGemSlot.UpgradeGemInventory[UpgradeGemTypes.Tier1]);
        Assert.Equal(UpgradeGemTypes.None, lt.UserData.UpgradeGemSlot.UpgradeGemType);
        Assert.Equal(user.Data.Gold, lt.UserData.Gold);

        EngineHost.Run(40);
        Jobs.Tap<Button_ItemUpgrade_UpgradeItem>();
        Assert.Equal(0, user.Data.UpgradeGemSlot.UpgradeGemInventory[UpgradeGemTypes.Tier1]); // the gem is spent, whether the item gains a level or not
        Assert.Equal(0, lt.UserData.UpgradeGemSlot.UpgradeGemInventory[UpgradeGemTypes.Tier1]);
        Assert.Equal(hero.Inventory[0].Level, lt.Heroes[1].Inventory[0].Level);
    }

    [Fact]
    public void UpgradingASkill_AndResettingTheSkills()
    {
        Hero hero = null;
        var user = Jobs.LogIn("gear", u =>
        {
            hero = GiveHero(u, CharacterTypes.Gladiator);
            hero.Level = 5;
            hero.UnspentSkillPoints = 2;
            u.Data.Gold = 1000;
        });
        var lt = LegendaryTeam.Instance;
        Jobs.Tap(lt.MainMenuController.SkillsButton);

        // The hero's first skill (its own id) is selected and takes the point (its price 0, times the upgrade multiplier).
        Jobs.Tap<Button_Skills_UpgradeSkill>();
        Assert.Equal(2, hero.SpentSkillPoints[hero.CharacterId]);
        Assert.Equal(1, hero.UnspentSkillPoints);
        Assert.Equal(2, lt.Heroes[hero.CharacterId].SpentSkillPoints[hero.CharacterId]);

        // The second skill (9) is learned for the price the window shows, paid on both sides.
        Jobs.Tap(lt.SkillsController.SkillIcons[1]);
        Assert.Equal("300", lt.SkillsController.PriceLabel.text);
        Jobs.Tap<Button_Skills_UpgradeSkill>();
        Assert.Equal(1, hero.SpentSkillPoints[9]);
        Assert.Equal((700, 700), (user.Data.Gold, lt.UserData.Gold));

        // Reset, paid in gold: the first reset costs what its label shows.
        Assert.Equal("500", lt.SkillsController.ResetSkillsWithGoldLabel.text);
        Jobs.Tap<Button_Skills_ResetSkills>();
        Jobs.Tap(lt.InformationScreenController.ButtonLeft);
        Assert.Equal(1, hero.SpentSkillPoints[hero.CharacterId]);
        Assert.Equal(2, hero.UnspentSkillPoints);
        Assert.Equal(2, lt.Heroes[hero.CharacterId].UnspentSkillPoints);
        Assert.Equal((200, 200), (user.Data.Gold, lt.UserData.Gold));
    }

    [Fact]
    public void BuyingAHero_TooDearUntilTheGoldItLacksIsBought()
    {
        var user = Jobs.LogIn("gear", u =>
        {
            GiveHero(u, CharacterTypes.Gladiator);
            u.Data.Gold = 400; // of the hunter's 500
            u.Data.Crystal = 1; // 100 gold's worth
        });
        var lt = LegendaryTeam.Instance;
        Jobs.Tap(lt.MainMenuController.ConsulButton);
        Jobs.Tap(lt.ConsulController.CharacterTransformList.Single(f => f.GetComponent<Consul_Character_Script>().CharacterIndex == (int)CharacterTypes.Hunter));
        Jobs.Tap(lt.ConsulController.GetComponentsInChildren<UIButton>().Single(b => b.name == "Button_Consul_Recruit"));
        Assert.True(WindowController.Instance.IsWindowOpened(WindowIdentifiers.InsufficientGold));
        Assert.True(lt.InsufficentGold.gameObject.activeInHierarchy);
        Assert.False(user.Heroes.ContainsKey((int)CharacterTypes.Hunter));

        // The window's buy: the gold it lacks, for crystals, then the hero.
        Jobs.Tap(lt.InsufficentGold.BuyInsufficentButton, 100);
        Assert.True(EngineHost.RunUntil(() => user.Heroes.ContainsKey((int)CharacterTypes.Hunter), 300));
        Assert.Equal(0, user.Data.Gold);
        Assert.Equal(0, user.Data.Crystal);
        Assert.True(EngineHost.RunUntil(() => lt.Heroes.ContainsKey((int)CharacterTypes.Hunter) && lt.UserData.Gold == 0, 300));
        Assert.Equal(0, lt.UserData.Crystal);
        Assert.Contains(lt.Heroes[(int)CharacterTypes.Hunter], lt.HeroesOnParty);
        Assert.False(WindowController.Instance.IsWindowOpened(WindowIdentifiers.InsufficientGold));

        // The centred hero's information window steps through its upgrades.
        Jobs.Tap(lt.ConsulController.CharacterTransformList.Single(f => f.GetComponent<Consul_Character_Script>().CharacterIndex == (int)CharacterTypes.Hunter));
        Assert.True(WindowController.Instance.IsWindowOpened(WindowIdentifiers.ConsulCharacterInformation));
        var information = lt.ConsulController.CharacterInformationWindow;
        foreach (var (button, upgrade) in new (System.Type, int)[] { (typeof(Button_CharacterInformation_NextUpgrade), 1), (typeof(Button_CharacterInformation_NextUpgrade), 2), (typeof(Button_CharacterInformation_PreviousUpgrade), 1) })
        {
            Jobs.Tap(information.GetComponentInChildren(button));
            Assert.Equal(upgrade, information.SelectedUpgradeId);
        }
    }

    [Fact]
    public void AStorePurchaseThatComesBackUnpaidGrantsNothing()
    {
        var user = Jobs.LogIn("gear", u =>
        {
            GiveHero(u, CharacterTypes.Gladiator);
            u.Data.Crystal = 7;
        });
        var lt = LegendaryTeam.Instance;
        Assert.IsType<AndroidPayment>(lt.Payment); // the Android build's payment

        // The gold bar's add button offers free gold, which no ad provider gives here.
        Jobs.Tap<Assets.Scripts.GUI.CommonUI.Button_CommonUI_AddGolds>();
        Assert.True(WindowController.Instance.IsWindowOpened(WindowIdentifiers.FreeGoldsOffer));
        Jobs.Tap<Button_Store_FreeFundClicked>();
        Assert.Equal(InformationScreenTypes.Information, lt.InformationScreenController.CurrentScreen);
        Assert.True(lt.InformationScreenController.gameObject.activeInHierarchy);
        Jobs.Tap<InformationScreenCloseButton>();
        Jobs.Tap(WindowController.Instance.CloseButtonTransform);
        Assert.False(WindowController.Instance.IsWindowOpened(WindowIdentifiers.FreeGoldsOffer));

        OpenStore(lt);
        Assert.True(EngineHost.RunUntil(() => Jobs.Find<Button_Store_BuyItem>() != null && Jobs.Find<Button_Store_BuyItem>().gameObject.activeInHierarchy, 100));
        // Each crystal pack's row (the rows the store fills; goblin's spoils' sets have rows of their own) shows its product as
        // the store lists it (the start lists the game's products at their prices in euros).
        var rows = lt.StoreController.GetComponentsInChildren<Button_Store_BuyItem>().Where(row => row.PremiumProductType.ToString().StartsWith("Crystal")).ToArray();
        Assert.NotEmpty(rows);
        foreach (var row in rows)
            Assert.Contains("\u20ac" + ServerHost.Users.Data.Settings.PremiumProducts[row.PremiumProductType].PriceInEUR.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture), row.LabelPrice.text);

        Jobs.Tap<Button_Store_BuyItem>();
        EngineHost.Run(60);
        Assert.Equal(Loc.Get("InformationScreen_Store_Payment_Fail").ToUpper(CommonUIController.UserCultereInfo), lt.InformationScreenController.TwoLineText.text);
        Assert.False(lt.Payment.IsTransactionInProgress);
        Assert.Equal(7, lt.UserData.Crystal);
        Assert.Equal(7, user.Data.Crystal);
        Jobs.Tap<InformationScreenCloseButton>();
        Assert.False(lt.InformationScreenController.gameObject.activeInHierarchy);

        // The switch to the gold store and back.
        Assert.Equal(PaymentTypes.Crystal, lt.StoreController.CurrentPaymentType);
        Jobs.Tap<Button_Store_ChangeStore>();
        Assert.Equal(PaymentTypes.Gold, lt.StoreController.CurrentPaymentType);
        Assert.True(lt.StoreController.BackgroundSpriteGold.gameObject.activeSelf);
        Assert.False(lt.StoreController.BackgroundSpriteCrystal.gameObject.activeSelf);
        Jobs.Tap<Button_Store_ChangeStore>();
        Assert.Equal(PaymentTypes.Crystal, lt.StoreController.CurrentPaymentType);
        Assert.True(lt.StoreController.BackgroundSpriteCrystal.gameObject.activeSelf);

        // The data's special offer: the store's pack of it comes back unpaid as the crystal pack did.
        var pack = Jobs.Find<Button_Store_SpecialOffer>();
        Assert.Equal(LegendaryLibrary.Models.General.GameData.PremiumProductType.MinorPack, pack.PremiumProductType);
        Jobs.Tap(pack);
        EngineHost.Run(60);
        Assert.Equal(Loc.Get("InformationScreen_Store_Payment_Fail").ToUpper(CommonUIController.UserCultereInfo), lt.InformationScreenController.TwoLineText.text);
        Assert.Equal((7, 7), (lt.UserData.Crystal, user.Data.Crystal));
        Jobs.Tap<InformationScreenCloseButton>();

        // On the main menu, a new user's special offer opens its window with the offer's price; its buy button reaches the
        // billing, which answers unpaid: the failure is shown over the main menu, and the offer's window closes after it.
        Jobs.Tap(lt.CommonUIController.BackButton.transform);
        var openOffer = Jobs.Find<Assets.Scripts.GUI.MainMenu.SpecialOffer.Button_MainMenu_OpenSpecialOffer>();
        Assert.True(EngineHost.RunUntil(() => openOffer.gameObject.activeInHierarchy, 100));
        Jobs.Tap(openOffer);
        Assert.True(WindowController.Instance.IsWindowOpened(WindowIdentifiers.WINDOW_SPECIAL_OFFER));
        Assert.Equal("\u20ac2.99 ", Jobs.Find<SpecialOffer>().PriceLabel.text);
        Jobs.Tap<Assets.Scripts.GUI.MainMenu.SpecialOffer.Button_SpecialOffer_Buy>();
        EngineHost.Run(60);
        Assert.Equal(InformationScreenTypes.Information, lt.InformationScreenController.CurrentScreen);
        Assert.Equal(Loc.Get("InformationScreen_Store_Payment_Fail").ToUpper(CommonUIController.UserCultereInfo), lt.InformationScreenController.TwoLineText.text);
        Assert.False(lt.Payment.IsTransactionInProgress);
        Assert.Equal((7, 7), (lt.UserData.Crystal, user.Data.Crystal));
        Jobs.Tap<InformationScreenCloseButton>();
        Assert.False(lt.InformationScreenController.gameObject.activeInHierarchy);
        Jobs.Tap(WindowController.Instance.CloseButtonTransform);
        Assert.False(WindowController.Instance.IsWindowOpened(WindowIdentifiers.WINDOW_SPECIAL_OFFER));
        Assert.Equal(LegendaryTeamWindows.MainMenu, lt.CurrentWindow);
    }

    [Fact]
    public void APaidRenewalAndASpinRefusedForCrystals_LeadToTheStore()
    {
        var user = Jobs.LogIn("gear", u =>
        {
            GiveHero(u, CharacterTypes.Gladiator);
            u.Data.LastShopRenewalTime = DateTime.UtcNow; // the free renewal is not due: the renewal costs crystals
            u.Data.LastWoFDailySpinDate = DateTime.UtcNow; // and no spin is left
            u.Data.WoFDailySpin = 0;
        });
        var lt = LegendaryTeam.Instance;
        var store = user.Data.UserStore.ToList();
        Jobs.Tap(lt.MainMenuController.ArmoryButton);
        Jobs.Tap(lt.ArmoryController.PaidRenewalButton);
        Assert.True(WindowController.Instance.IsWindowOpened(WindowIdentifiers.InfoQuickAcquireCrystal));
        Assert.True(lt.InsufficentCrystal.gameObject.activeInHierarchy);
        Assert.Equal(store, user.Data.UserStore);
        Jobs.Tap(WindowController.Instance.CloseButtonTransform); // closed by the close button, the renewal opens it again
        Assert.False(lt.InsufficentCrystal.gameObject.activeInHierarchy);
        Jobs.Tap(lt.ArmoryController.PaidRenewalButton);
        Assert.True(lt.InsufficentCrystal.gameObject.activeInHierarchy);

        // Its buy opens the crystal store, where the user buys (the billing answers unpaid).
        Jobs.Tap(lt.InsufficentCrystal.BuyInsufficentButton);
        Assert.Equal(LegendaryTeamWindows.Store, lt.CurrentWindow);
        Assert.False(WindowController.Instance.IsWindowOpened(WindowIdentifiers.InfoQuickAcquireCrystal));
        Assert.True(EngineHost.RunUntil(() => Jobs.Find<Button_Store_BuyItem>() != null && Jobs.Find<Button_Store_BuyItem>().gameObject.activeInHierarchy, 100));
        Jobs.Tap<Button_Store_BuyItem>();
        EngineHost.Run(60);
        Assert.Equal(Loc.Get("InformationScreen_Store_Payment_Fail").ToUpper(CommonUIController.UserCultereInfo), lt.InformationScreenController.TwoLineText.text);
        Jobs.Tap<InformationScreenCloseButton>();

        // The wheel, with no spin left and no crystals: the crystal window, then the store again.
        Jobs.Tap(lt.CommonUIController.BackButton.transform);
        Assert.Equal(LegendaryTeamWindows.MainMenu, lt.CurrentWindow);
        var wheel = OpenTheWheel(lt);
        Swipe();
        Assert.True(WindowController.Instance.IsWindowOpened(WindowIdentifiers.CrystalWindow));
        Assert.True(lt.InsufficentCrystal.gameObject.activeInHierarchy);
        Assert.Equal(0, user.Data.WoFTotalSpins);
        Jobs.Tap(lt.InsufficentCrystal.BuyInsufficentButton);
        Assert.Equal(LegendaryTeamWindows.Store, lt.CurrentWindow);
        Assert.False(WindowController.Instance.IsWindowOpened(WindowIdentifiers.CrystalWindow));
        Assert.Equal(0, user.Data.Crystal);
    }

    [Fact]
    public void APromoCodeTheHostGivesGrantsItsRewardOnce_AndAnUnknownOneIsRefused()
    {
        var user = Jobs.LogIn("gear", u => GiveHero(u, CharacterTypes.Gladiator));
        var lt = LegendaryTeam.Instance;
        OpenStore(lt);
        Jobs.Tap<Button_Store_OpenPromeCode>();
        var window = Jobs.Find<Window_Store_PromoCode>();

        Jobs.Tap<Button_Store_ClaimPromeCode>();
        Assert.Equal(Loc.InformationScreen_EmptyPromoCode, window.LabelError.text);

        window.InputPromeCode.value = "NO-SUCH-CODE";
        Jobs.Tap<Button_Store_ClaimPromeCode>();
        Assert.Equal(Loc.Get("InformationScreen_" + ErrorCode.InvalidPromoCode), window.LabelError.text);

        window.InputPromeCode.value = "WELCOME";
        Jobs.Tap<Button_Store_ClaimPromeCode>();
        Assert.Equal(500, user.Data.Gold);
        Assert.Equal(500, lt.UserData.Gold);
        Assert.False(window.gameObject.activeInHierarchy); // claimed: the window closes

        Jobs.Tap<Button_Store_OpenPromeCode>();
        window.InputPromeCode.value = "WELCOME";
        Jobs.Tap<Button_Store_ClaimPromeCode>();
        Assert.Equal(Loc.Get("InformationScreen_" + ErrorCode.PromoCodeAlreadyUsed), window.LabelError.text);
        Assert.Equal(500, user.Data.Gold);
    }

    /// <summary>The wheel from the main menu, once its bundle is downloaded.</summary>
    private static WoFController OpenTheWheel(LegendaryTeam lt)
    {
        var wheel = lt.MainMenuController.WoFController;
        Jobs.Tap<Button_MainMenu_WheelOfFortuneOpen>();
        Assert.True(EngineHost.RunUntil(() => wheel.gameObject.activeInHierarchy, 2000));
        EngineHost.Run(40);
        return wheel;
    }

    /// <summary>A swipe up the wheel.</summary>
    private static void Swipe()
    {
        foreach (var touch in new[] { TouchPhase.Began, TouchPhase.Moved, TouchPhase.Ended })
        {
            Input.SetTouches(new Touch { phase = touch, position = new Vector2(0, 100 * (int)touch) });
            EngineHost.Step();
        }
        Input.SetTouches();
        EngineHost.Run(40);
    }

    [Fact]
    public void SpinningTheWheelOfFortuneTwice_ClaimingEachPrize()
    {
        var user = Jobs.LogIn("gear", u =>
        {
            GiveHero(u, CharacterTypes.Gladiator);
            u.Data.LastWoFDailySpinDate = DateTime.UtcNow.AddDays(-1); // yesterday's daily spin: today's is given again
            u.Data.WoFFreeSpins = 1;
            u.Data.Energy = 98; // near the wheel's energy cap (100)
        });
        var lt = LegendaryTeam.Instance;
        Assert.Equal((1, 1), (user.Data.WoFDailySpin, lt.UserData.WoFDailySpin));
        var wheel = OpenTheWheel(lt);

        for (int spin = 1; spin <= 2; spin++)
        {
            Swipe();
            Assert.Equal(spin, user.Data.WoFTotalSpins);
            Assert.Equal(user.Data.WoFWheelPos, lt.UserData.WoFWheelPos);
            Assert.InRange(user.Data.WoFWheelPos, 1, 16); // one of the wheel's sixteen positions (0 is "no spin yet")

            // Once the wheel stops, the prize is shown and counted; an energy prize fills up to the wheel's cap on both sides
            // (the client's share waits for the claim's animation). The claim closes the window.
            Assert.True(EngineHost.RunUntil(() => wheel.RewardWindow.gameObject.activeSelf, 900));
            Assert.Equal(user.Data.Gold, lt.UserData.Gold);
            Assert.Equal(user.Data.Crystal, lt.UserData.Crystal);
            Assert.Equal(user.Data.Energy, lt.UserData.Energy + lt.CommonUIController.EnergyToBeIncreased);
            Assert.True(EngineHost.RunUntil(() => !lt.CommonUIController.IsAnimationWorking, 300));
            Jobs.Tap<Button_Claim_Click>();
            Assert.True(EngineHost.RunUntil(() => !wheel.RewardWindow.gameObject.activeSelf, 600));
            Assert.Equal(user.Data.Gold, lt.UserData.Gold);
            Assert.Equal(user.Data.Crystal, lt.UserData.Crystal);
            Assert.Equal(user.Data.Energy, lt.UserData.Energy);
            Assert.Equal(user.Data.WoFDailySpin + user.Data.WoFFreeSpins, lt.UserData.WoFDailySpin + lt.UserData.WoFFreeSpins);
            Assert.True(lt.CommonUIController.ButtonEnergyAddMore.GetComponent<BoxCollider>().enabled);
            EngineHost.Run(100); // the wheel takes swipes again a second on
        }
        Assert.Equal((0, 0), (user.Data.WoFDailySpin, lt.UserData.WoFDailySpin)); // today's daily spin taken
    }

    [Fact]
    public void APaidWheelSpinCostsTheSameOnClientAndServer()
    {
        var user = Jobs.LogIn("gear", u =>
        {
            GiveHero(u, CharacterTypes.Gladiator);
            u.Data.Crystal = 30;
            u.Data.LastWoFDailySpinDate = DateTime.UtcNow; // the daily spin taken today
        });
        var lt = LegendaryTeam.Instance;
        var wheel = OpenTheWheel(lt);
        Swipe();
        Assert.Equal(1, user.Data.WoFTotalSpins);
        Assert.True(EngineHost.RunUntil(() => wheel.RewardWindow.gameObject.activeSelf, 900));
        Assert.Equal(user.Data.Crystal, lt.UserData.Crystal); // the fee taken on both sides, and the prize counted
        Assert.Equal(user.Data.Gold, lt.UserData.Gold);
    }

    [Fact]
    public void MakingEachOfTheThreeGemsAtItsOwnPrice()
    {
        var prices = ServerHost.Users.Data.Settings.GameServerConstants.VaultItemUpgradeGemPrices;
        for (var gem = 0; gem < 3; gem++)
        {
            var user = Jobs.LogIn("gear", u =>
            {
                GiveHero(u, CharacterTypes.Gladiator, 100);
                u.Data.CurrentTutorialStep = (byte)TutorialSteps.Skipped; // the item upgrade opens past the tutorial and from the fifteenth stage on
                u.Data.MaxAchievedMapId = 15;
                u.Data.Gold = 100;
            });
            var lt = LegendaryTeam.Instance;
            Jobs.Tap(lt.MainMenuController.VaultButton);
            Jobs.Tap(BagSlot(1));
            Jobs.Tap<Button_ItemUpgrade_OpenUpgrade>();
            var gems = lt.VaultController.ItemUpgrade.ItemUpgradeGemsWindow;
            Jobs.Tap(gems.Gems[gem]);
            var type = gems.Gems[gem].GetComponent<ItemUpgrade_Gem_OnTheScene>().GemType;
            Assert.Equal(type, gems.ActiveGemType);
            Assert.Equal(prices[(int)type].ToString(), gems.ProduceGemButton.FeeLabel.text);
            Jobs.Tap(gems.ProduceGemButton);
            Assert.Equal(type, user.Data.UpgradeGemSlot.UpgradeGemType);
            Assert.Equal(100 - prices[(int)type], user.Data.Gold);
            Assert.Equal(user.Data.Gold, lt.UserData.Gold);
        }
    }

    [Fact]
    public void TheMapOpensWithGoblinsSpoils_AndItsOfferIsBought()
    {
        Hero hero = null;
        var user = Jobs.LogIn("gear", u =>
        {
            hero = GiveHero(u, CharacterTypes.Gladiator);
            u.Data.Crystal = 400;
        });
        var lt = LegendaryTeam.Instance;
        var map = lt.MapController;
        Jobs.Tap(lt.MainMenuController.CampaignButton);
        Assert.True(map.gameObject.activeInHierarchy);
        Assert.False(map.GoblinsSpoilController.gameObject.activeInHierarchy); // shut until its button opens it

        // Zoomed out by its button, the map's goblin opens the spoils: one hero, so one offer, the campaign's set (upgrade 4).
        Jobs.Tap(map.ZoomOutButtonGameObject.transform);
        Assert.True(map.IsZoomedOut);
        Jobs.Tap(map.GoblinSpoilButton.GetComponent<Assets.Scripts.GUI.Map.Button_Map_OpenGoblinsSpoil>());
        var spoils = map.GoblinsSpoilController;
        Assert.True(WindowController.Instance.IsWindowOpened(WindowIdentifiers.GoblinSpoil));
        Assert.Equal(CharacterTypes.Gladiator, spoils.CurrentOfferData.Character);
        var upgrade = ServerHost.Users.Data.Settings.Characters[(int)CharacterTypes.Gladiator].Upgrades[4];
        Assert.Equal((upgrade.Price.Credit * .75f).ToString(), spoils.PriceLabel.text);

        Jobs.Tap(spoils.GetComponentInChildren<Assets.Scripts.GUI.GoblinsSpoils.Button_GoblinsSpoil_Buy>());
        Assert.True(EngineHost.RunUntil(() => !lt.CommonUIController.IsAnimationWorking, 300)); // the crystals counted down, the hero geared
        Assert.Equal(400 - (int)(upgrade.Price.Credit * .75f), user.Data.Crystal);
        Assert.Equal(user.Data.Crystal, lt.UserData.Crystal);
        foreach (var worn in upgrade.Gear)
        {
            Assert.Equal(worn.Value.ItemId, hero.Gear[worn.Key].ItemId);
            Assert.Equal(worn.Value.ItemId, lt.Heroes[hero.CharacterId].Gear[worn.Key].ItemId);
        }
    }

    [Fact]
    public void TheEnergyWindowOpensWithItsRefill()
    {
        var user = Jobs.LogIn("gear", u =>
        {
            GiveHero(u, CharacterTypes.Gladiator);
            u.Data.Energy = 10;
            u.Data.Crystal = 20;
        });
        var lt = LegendaryTeam.Instance;
        var window = lt.InsufficentEnergy;
        Jobs.Tap(lt.CommonUIController.ButtonEnergyAddMore);
        Jobs.Tap(WindowController.Instance.CloseButtonTransform); // closed by the close button, it opens again from the energy bar
        Assert.False(window.gameObject.activeInHierarchy);
        Jobs.Tap(lt.CommonUIController.ButtonEnergyAddMore);
        Assert.True(WindowController.Instance.IsWindowOpened(WindowIdentifiers.AddMoreEnergy));
        Assert.True(window.gameObject.activeInHierarchy);
        Assert.Equal("\u20ac0.99 ", window.InfiniteEnergyPriceLabel.text); // the infinite energy's product, as the billing service lists it
        Assert.Equal("10", window.EnergyAmountLabel.text); // crystals for the 40 energy missing

        Jobs.Tap(window.BuyInsufficentButton, 200);
        Assert.Equal(lt.GameServerConstants.MaxEnergy, user.Data.Energy);
        Assert.Equal(10, user.Data.Crystal);
        Assert.Equal(user.Data.Energy, lt.UserData.Energy);
        Assert.Equal(user.Data.Crystal, lt.UserData.Crystal);
        Assert.False(WindowController.Instance.IsWindowOpened(WindowIdentifiers.InformationScreenInsufficientEnergy));
    }

    [Fact]
    public void AStageFromTheMapWithoutEnergyOpensTheEnergyWindow()
    {
        var user = Jobs.LogIn("gear", u =>
        {
            GiveHero(u, CharacterTypes.Gladiator);
            u.Data.Energy = 0;
        });
        var lt = LegendaryTeam.Instance;
        Jobs.Tap(lt.MainMenuController.CampaignButton);
        Jobs.Tap<Button_MapDifficultySelection>();
        Jobs.Tap(lt.MapController.DifficultySelectionController.PveDifficultySelectionTransform.GetComponentsInChildren<Button_Map_SelectDifficulty>().First(button => button.DifficultyMode == LegendaryLibrary.Models.General.MapData.MapModes.Normal));
        Jobs.Tap(lt.MapController.ClickableWaypoints[1].ClickArea.transform);
        Jobs.Tap<Button_LevelSelection_Fight>();
        Assert.True(WindowController.Instance.IsWindowOpened(WindowIdentifiers.InformationScreenInsufficientEnergy));
        Assert.True(lt.InsufficentEnergy.gameObject.activeInHierarchy);
        Assert.Equal(0, user.Data.Energy);
        // Closed by the close button, back to the stage's window, whose fight opens it again.
        Jobs.Tap(WindowController.Instance.CloseButtonTransform);
        Assert.Equal(WindowIdentifiers.LevelSelection, WindowController.Instance.CurrentWindowIdentifier);
        Jobs.Tap<Button_LevelSelection_Fight>();
        Assert.True(lt.InsufficentEnergy.gameObject.activeInHierarchy);
    }

    [Fact]
    public void OpeningYangsChest()
    {
        var user = Jobs.LogIn("gear", u =>
        {
            GiveHero(u, CharacterTypes.Gladiator);
            u.Data.YangChestSlot.LastClaimedChestIndex = -1;
        });
        var lt = LegendaryTeam.Instance;
        Jobs.Tap(lt.MainMenuController.YangsChestButton);

        Jobs.Tap<Button_YangsChest_Claim>();
        Assert.Equal(0, user.Data.YangChestSlot.LastClaimedChestIndex);
        Assert.Equal(0, lt.UserData.YangChestSlot.LastClaimedChestIndex);
        Assert.Equal(user.Data.Gold, lt.UserData.Gold);
        Assert.Equal(user.Data.Crystal, lt.UserData.Crystal);
        Assert.Equal(user.Data.Energy, lt.UserData.Energy);
    }

    [Fact]
    public void YangsChestItemForAHeroTheUserLacksIsSoldByItsButton()
    {
        var user = Jobs.LogIn("gear", u =>
        {
            GiveHero(u, CharacterTypes.Gladiator);
            u.Data.YangChestSlot.LastClaimedChestIndex = 2; // the next chest holds the data's item, the Hunter's helmet
            u.Data.YangChestSlot.ClaimedAt = DateTime.UtcNow.AddDays(-1);
        });
        var lt = LegendaryTeam.Instance;
        var item = lt.Items[lt.YangChestRewards[3].ItemId];
        Assert.Equal(CharacterTypes.Hunter, item.CharacterType);
        Jobs.Tap(lt.MainMenuController.YangsChestButton);

        // The claim is refused for the hero the user lacks, and the chest offers to sell the item.
        Jobs.Tap<Button_YangsChest_Claim>();
        Assert.True(WindowController.Instance.IsWindowOpened(WindowIdentifiers.ChoseToSellWindow));
        Assert.Equal(2, user.Data.YangChestSlot.LastClaimedChestIndex);
        var gold = user.Data.Gold;
        Jobs.Tap<Button_YangsChest_LeftButton>();
        Assert.False(WindowController.Instance.IsWindowOpened(WindowIdentifiers.ChoseToSellWindow));
        Assert.Equal(gold + (int)Math.Floor(item.Price.Gold * lt.GameServerConstants.SellToBuyPriceCutRatio), user.Data.Gold);
        Assert.True(EngineHost.RunUntil(() => !lt.CommonUIController.IsAnimationWorking, 300));
        Assert.Equal(user.Data.Gold, lt.UserData.Gold);
        Assert.Equal((3, 3), (user.Data.YangChestSlot.LastClaimedChestIndex, lt.UserData.YangChestSlot.LastClaimedChestIndex));
    }

    [Fact]
    public void AWonStagesAchievementIsClaimedOnTheAchievementsScreen()
    {
        var user = Jobs.LogIn("gear", u =>
        {
            u.Heroes = Hero.DeserializeDictionary(new LegendaryLibrary.ByteStream(System.IO.File.ReadAllBytes(System.IO.Path.Combine(Program.AssetsFolder, "Resources", "Heroes.bytes")), true));
            foreach (var hero in u.Heroes.Values) hero.Level = 5; // a party that wins the first stage
        });
        var lt = LegendaryTeam.Instance;
        Jobs.Tap(lt.MainMenuController.CampaignButton);
        Jobs.Tap<Button_MapDifficultySelection>();
        Jobs.Tap(lt.MapController.DifficultySelectionController.PveDifficultySelectionTransform.GetComponentsInChildren<Button_Map_SelectDifficulty>().First(button => button.DifficultyMode == LegendaryLibrary.Models.General.MapData.MapModes.Normal));
        Jobs.Tap(lt.MapController.ClickableWaypoints[1].ClickArea.transform);
        Jobs.Tap<Button_LevelSelection_Fight>();
        Assert.True(EngineHost.RunUntil(() => lt.GameController.AutoAttackButtonTransform.gameObject.activeInHierarchy, 2000));
        Jobs.Tap(lt.GameController.AutoAttackButtonTransform);

        // The won stage completed an achievement: its card's claim pays its reward.
        Assert.True(EngineHost.RunUntil(() => lt.GameController.AchievementSliderScreenTransform.gameObject.activeInHierarchy, 20000));
        var cards = lt.GameController.AchievementSliderScreenTransform.GetComponentsInChildren<Game_AchievementSlider>(true);
        Func<Game_AchievementSlider> claimable = () => cards.FirstOrDefault(card => !string.IsNullOrEmpty(card.AchievementID) && card.ClaimButton.gameObject.activeInHierarchy);
        Assert.True(EngineHost.RunUntil(() => claimable() != null, 600));
        var achievement = claimable().AchievementID;
        Assert.Equal(-1, user.Data.AchievementProgress[achievement]);
        var (gold, crystal) = (user.Data.Gold, user.Data.Crystal);
        Jobs.Tap(claimable().ClaimButton.GetComponent<Button_AchievementSliderScreen_ClaimAchievement>(), 100);
        Assert.Equal(-2, user.Data.AchievementProgress[achievement]);
        Assert.Equal(-2, lt.UserData.AchievementProgress[achievement]);
        Assert.True(user.Data.Gold > gold || user.Data.Crystal > crystal);
        Assert.True(EngineHost.RunUntil(() => !lt.CommonUIController.IsAnimationWorking, 300));
        Assert.Equal(user.Data.Gold, lt.UserData.Gold);
        Assert.Equal(user.Data.Crystal, lt.UserData.Crystal);

        // Then on to the victory window.
        Jobs.Tap<Button_AchievementSliderScreen_Continue>();
        Assert.True(WindowController.Instance.IsWindowOpened(WindowIdentifiers.GameVictory));
    }

    [Fact]
    public void ClaimingADailyReward()
    {
        var user = Jobs.LogIn("gear", u =>
        {
            GiveHero(u, CharacterTypes.Gladiator);
            u.Data.LastLoggedOn = DateTime.UtcNow.AddDays(-1);
            u.Data.ConsecutiveLogins = 7;
        });
        var lt = LegendaryTeam.Instance;
        var window = Jobs.Find<Window_MainMenu_DailyReward>();
        Jobs.Tap(lt.MainMenuController.OpenDailyRewardWindowButton);

        Jobs.Tap(window.CollectButton);
        Assert.Equal(5, lt.UserData.ConsecutiveLogins); // the day shown stops at the fifth
        Assert.Equal(500, lt.UserData.Gold); // the last day's reward, as the streak goes on
        Assert.Equal(5, lt.UserData.Crystal);
        Assert.Equal(500, user.Data.Gold);

        // The same day, the reward is not there again.
        Jobs.Tap(lt.MainMenuController.OpenDailyRewardWindowButton);
        Assert.False(window.CollectButton.gameObject.activeSelf);

        // It is due again at midnight: the button and the window count down to it.
        var toMidnight = DateTime.UtcNow.Date.AddDays(1) - DateTime.UtcNow;
        foreach (var counter in new[] { lt.MainMenuController.OpenDailyRewardWindowButton.DailyRewardLabel.text, window.CounterLabel.text })
            Assert.InRange(TimeSpan.Parse(counter.Substring(counter.Length - 8), System.Globalization.CultureInfo.InvariantCulture), toMidnight - TimeSpan.FromMinutes(1), toMidnight + TimeSpan.FromMinutes(1));
    }

    [Fact]
    public void ACompletedAchievementPaysItsReward_AndAnUncompletedOneIsRefused()
    {
        var user = Jobs.LogIn("gear", u =>
        {
            GiveHero(u, CharacterTypes.Gladiator);
            u.Data.AchievementProgress["finish_stage_1"] = -1; // done, its 100 gold not yet taken
            u.Data.AchievementProgress["complete_desert"] = 0;
        });
        var lt = LegendaryTeam.Instance;
        Jobs.Tap(lt.MainMenuController.GoalsButton);
        Assert.True(EngineHost.RunUntil(() => Jobs.Find<GoalsScrollViewItem>() != null, 100));
        var index = AchievementController.Current.CompletedAndOnProgressAchievementsList.FindIndex(a => a.AchievementID == "finish_stage_1");
        Jobs.Tap(lt.GoalsController.GetComponentsInChildren<GoalsScrollViewItem>().Single(item => item.Index == index).CollectObjects);
        Assert.Equal(-2, user.Data.AchievementProgress["finish_stage_1"]);
        Assert.Equal(-2, lt.UserData.AchievementProgress["finish_stage_1"]);
        Assert.Equal(100, user.Data.Gold);
        Assert.Equal(100, lt.UserData.Gold);

        // A claim of one not completed is refused, and pays nothing.
        PhotonGameClient.Instance.PostClaimAchievementRewardsRequest("complete_desert");
        EngineHost.Run(40);
        Assert.Equal(ErrorCode.AchievementIncomplete.ToString(), lt.Game.LatestError);
        Assert.Equal(0, user.Data.AchievementProgress["complete_desert"]);
        Assert.Equal(0, user.Data.Crystal);
    }

    [Fact]
    public void AnAchievementNewToTheTableIsUnderWay_ForAUserWithProgressKept()
    {
        Jobs.LogIn("gear", u =>
        {
            GiveHero(u, CharacterTypes.Gladiator);
            u.Data.AchievementProgress["finish_stage_1"] = -1; // done; complete_desert, which needs no other, has no progress kept yet
        });
        Assert.True(AchievementController.Current.AchievementsOnProgress.ContainsKey("complete_desert"));
    }
}
