namespace LegendaryLibrary.Models.General.ItemData {
    /// <summary>
    /// Explicit values 0-2, and Campaign is the default 0. Melee is the client's name for the
    /// campaign class (the armory's "Campaign" tab shows Melee items), so it shares its value.
    /// </summary>
    public enum ItemClasses : byte {
        Campaign = 0,
        PvP = 1,
        Survival = 2,
        Melee = Campaign,
        Epic = 4
    }
}
