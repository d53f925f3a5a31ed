namespace LegendaryLibrary.Models.General.SocialData {
    //append only
    public enum GiftTypes : byte {
        /// <summary>
        /// Explicit values 0-6. New gift types are appended after InfiniteEnergy.
        /// </summary>
        Energy = 0,
        Crystal = 1,
        Gold = 2,
        UpgradeGem = 3,
        Item = 4,
        SpecialBoxShuffle = 5,
        InfiniteEnergy = 6
    }
}
