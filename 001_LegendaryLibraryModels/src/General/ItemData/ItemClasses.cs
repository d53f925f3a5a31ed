namespace LegendaryLibrary.Models.General.ItemData {
    /// <summary>
    /// Explicit values 0-2, and Campaign is the default 0.
    /// </summary>
    public enum ItemClasses : byte {
        Campaign = 0,
        PvP = 1,
        Survival = 2,
        Melee = 3,
        Epic = 4
    }
}
