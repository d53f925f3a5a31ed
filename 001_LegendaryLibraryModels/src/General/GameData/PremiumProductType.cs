namespace LegendaryLibrary.Models.General.GameData {
    /// <summary>
    /// Grouped by range: offers and packs 0-7, campaigns from 100, event 200, armor packs from 230
    /// and rookie deals from 240. InfiniteEnergy takes 255, the byte maximum.
    /// </summary>
    public enum PremiumProductType : byte {
        SpecialOffer1 = 0,
        SpecialOffer2 = 1,
        Pack1 = 2,
        Pack2 = 3,
        Pack3 = 4,
        Pack4 = 5,
        Pack5 = 6,
        Pack6 = 7,
        Campaign1 = 100,
        Campaign2 = 101,
        Campaign3 = 102,
        EventSpecial1 = 200,
        ArmorPack1 = 230,
        ArmorPack2 = 231,
        ArmorPack3 = 232,
        RookiesDeal1 = 240,
        RookiesDeal2 = 241,
        InfiniteEnergy = 255
    }
}
