/*
 * Item locations as bytes 1 to 7, and InventoryBag shares Inventory's 1. Zero has no name, so
 * default(ItemPlace) prints as 0.
 */
namespace LegendaryLibrary.Models.Documents.User {
    public enum ItemPlace : byte {
        Inventory = 1,
        Gear = 2,
        UpgradeSlot = 3,
        Slots = 4,
        Item = 5,
        Equipment = 6,
        Market = 7,
        InventoryBag = Inventory
    }
}
