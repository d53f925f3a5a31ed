/*
 * Types gifts by one-byte codes set explicitly, so moving a member leaves its number unchanged; 12
 * and 21 are unused.
 */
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
        InfiniteEnergy = 6,
        CurrencySotxG = 7,
        Gem = 8,
        BattlePass = 9,
        NoThanksTicket = 10,
        Material = 11,
        BootyChest = 13,
        HeartChest = 14,
        StarChest = 15,
        RegularCurrency = 16,
        PremiumTickets = 17,
        RewardBox = 18,
        boss = 19,
        HeroItem = 20,
        UpgradePiece = 22,
        Experience = 23,
        /// <summary>
        /// Equipment equals Item (4) and Guild equals RewardBox (18), so comparisons cannot tell
        /// these names apart.
        /// </summary>
        Equipment = Item,
        Guild = RewardBox
    }
}
