namespace LegendaryLibrary.Models.General
{
    /// <summary>
    /// Spaced by 5. WoFPrize sends this as one byte, so values must stay within 0-255.
    /// </summary>
    public enum WoFPrizeTypes : byte
    {
        Spin = 5,
        Currency = 10,
        PremiumCurrency = 15,
        Energy = 20,
        Gem = 25,
        CrystalX75 = 30,
        GoldX5000 = 35,
        Energy5 = 40,
        FriendRequest = 45,
        UpgradeGem = Gem,
        FreeSpin = Spin,
        FreeGem = Gem
    }
}
