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

    [Fact]
    public void EquippingAnItem_SwappingIt_AndTakingItOff()
    {
        Hero hero = null;
        Jobs.LogIn("gear", user => hero = GiveHero(user, CharacterTypes.Gladiator, 100, 110));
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
    }

    [Fact]
    public void UpgradingAnItemWithAGem()
    {
        Hero hero = null;
        var user = Jobs.LogIn("gear", u =>
        {
            hero = GiveHero(u, CharacterTypes.Gladiator, 100);
            u.Data.CurrentTutorialStep = (byte)TutorialSteps.Skipped; // the item upgrade opens past the tutorial (Ended stands below its step) and from the fifteenth stage on
            u.Data.MaxAchievedMapId = 15;
            u.Data.UpgradeGemSlot.UpgradeGemInventory[UpgradeGemTypes.Tier1] = 1;
        });
        var lt = LegendaryTeam.Instance;
        Jobs.Tap(lt.MainMenuController.VaultButton);
        Jobs.Tap(BagSlot(1));
        Jobs.Tap<Button_ItemUpgrade_OpenUpgrade>();
        Jobs.Tap(lt.VaultController.ItemUpgrade.ItemUpgradeGemsWindow.Gems[0]);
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
    public void BuyingAHero()
    {
        var user = Jobs.LogIn("gear", u =>
        {
            GiveHero(u, CharacterTypes.Gladiator);
            u.Data.Gold = 600;
        });
        var lt = LegendaryTeam.Instance;
        Jobs.Tap(lt.MainMenuController.ConsulButton);
        Jobs.Tap(lt.ConsulController.CharacterTransformList.Single(f => f.GetComponent<Consul_Character_Script>().CharacterIndex == (int)CharacterTypes.Hunter));
        Jobs.Tap(lt.ConsulController.GetComponentsInChildren<UIButton>().Single(b => b.name == "Button_Consul_Recruit"));
        Assert.True(user.Heroes.ContainsKey((int)CharacterTypes.Hunter));
        Assert.Equal(100, user.Data.Gold);
        Assert.Equal(100, lt.UserData.Gold);
        Assert.Contains(lt.Heroes[(int)CharacterTypes.Hunter], lt.HeroesOnParty);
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
        OpenStore(lt);
        Assert.True(EngineHost.RunUntil(() => Jobs.Find<Button_Store_BuyItem>() != null && Jobs.Find<Button_Store_BuyItem>().gameObject.activeInHierarchy, 100));
        // Each row shows its product as the store lists it (the start lists the game's products at their prices in euros).
        var rows = lt.StoreController.GetComponentsInChildren<Button_Store_BuyItem>();
        Assert.NotEmpty(rows);
        foreach (var row in rows)
            Assert.Contains("\u20ac" + ServerHost.Users.Data.Settings.PremiumProducts[row.PremiumProductType].PriceInEUR.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture), row.LabelPrice.text);

        Jobs.Tap<Button_Store_BuyItem>();
        EngineHost.Run(60);
        Assert.Equal(Loc.Get("InformationScreen_Store_Payment_Fail").ToUpper(CommonUIController.UserCultereInfo), lt.InformationScreenController.TwoLineText.text);
        Assert.False(lt.Payment.IsTransactionInProgress);
        Assert.Equal(7, lt.UserData.Crystal);
        Assert.Equal(7, user.Data.Crystal);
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

    [Fact]
    public void SpinningTheWheelOfFortune()
    {
        var user = Jobs.LogIn("gear", u =>
        {
            GiveHero(u, CharacterTypes.Gladiator);
            u.Data.WoFDailySpin = 1;
            u.Data.Energy = 98; // near the wheel's energy cap (100)
        });
        var lt = LegendaryTeam.Instance;
        var wheel = lt.MainMenuController.WoFController;
        Jobs.Tap<Button_MainMenu_WheelOfFortuneOpen>();
        Assert.True(EngineHost.RunUntil(() => wheel.gameObject.activeInHierarchy, 2000)); // once the wheel's bundle is downloaded

        foreach (var touch in new[] { TouchPhase.Began, TouchPhase.Moved, TouchPhase.Ended })
        {
            Input.SetTouches(new Touch { phase = touch, position = new Vector2(0, 100 * (int)touch) });
            EngineHost.Step();
        }
        Input.SetTouches();
        EngineHost.Run(40);
        Assert.Equal(1, user.Data.WoFTotalSpins);
        Assert.Equal(0, user.Data.WoFDailySpin);
        Assert.Equal(0, lt.UserData.WoFDailySpin);
        Assert.Equal(user.Data.WoFWheelPos, lt.UserData.WoFWheelPos);

        // Once the wheel stops, the prize is shown and counted; an energy prize fills up to the wheel's cap on both sides
        // (the client's share waits for the claim's animation).
        Assert.True(EngineHost.RunUntil(() => wheel.RewardWindow.gameObject.activeSelf, 900));
        Assert.Equal(user.Data.Gold, lt.UserData.Gold);
        Assert.Equal(user.Data.Crystal, lt.UserData.Crystal);
        Assert.Equal(user.Data.Energy, lt.UserData.Energy + lt.CommonUIController.EnergyToBeIncreased);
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
}
