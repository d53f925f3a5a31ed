using System;
using System.Linq;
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

    private static InventorySystemDragDropSlot BagSlot(int id)
    {
        return LegendaryTeam.Instance.InventorySystemRoot.InventorySlots.Find(s => s.ID == id);
    }

    [Fact]
    public void EquippingAnItem_SwappingIt_AndTakingItOff()
    {
        Console.SetOut(new System.IO.StreamWriter("/tmp/gear.log") { AutoFlush = true });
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
}
