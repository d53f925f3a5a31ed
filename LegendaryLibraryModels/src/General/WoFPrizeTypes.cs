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
        // A prize of another version's wheel that this wheel's data never gives.
        FriendRequest = 45,
        UpgradeGem = Gem,
        FreeSpin = Spin,
        FreeGem = Gem,
        // The reward window's claim names the prizes by another version's fixed amounts.
        CrystalX75 = PremiumCurrency,
        GoldX5000 = Currency,
        Energy5 = Energy
    }
}
