/*
 * Unlock achievement subtypes as ints 0 to 14 in written order. FortuneWheel equals Wof's 0 and
 * Heroic equals HeroicMode's 4, so they add no new values.
 */
namespace LegendaryLibrary.Models.General.AchievementsData
{
    public enum UnlockAchievementSubType
    {
        Wof,
        Arena,
        Guild,
        Survival,
        HeroicMode,
        LegendaryMode,
        UpgradeAnItem,
        CombatUnlocked,
        MarketUnlocked,
        MineUnlocked,
        ResearchUnlocked,
        TrainingCenterUnlocked,
        TreasuryUnlocked,
        FoundryUnlocked,
        Items,
        FortuneWheel = Wof,
        Heroic = HeroicMode
    }
}
