namespace LegendaryLibrary.Models.Documents.User {
    /// <summary>
    /// No member is 0, so a default-initialized ItemPlace is not a declared place.
    /// </summary>
    public enum ItemPlace : byte {
        Inventory = 1,
        Gear = 2,
        UpgradeSlot = 3
    }
}
