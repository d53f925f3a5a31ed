namespace LegendaryLibrary.Models.General
{
    /// <summary>
    /// Steps 0-20 are implicit and follow declaration order, so inserting a step renumbers every
    /// later one. Skipped is fixed at 255, above every step.
    /// </summary>
    public enum TutorialSteps : byte
    {
        GiveFirstInformation,
        RescuePriest,
        GiveBasicMapInfo,
        WinFirstWar,
        ShowItemChange,
        WinSecondWar,
        RecruitAHero,
        CollectAchievementRewards,
        WaitForBossFight,
        ShowItemBuySell,
        GiveBossInformation,
        WaitForSecondContinentUnlocked,
        LearnSkill,
        WaitForSecondBossFight,
        GuildUnlocked,
        DoneForV1,
        ArenaUnlocked,
        UpgradeAnItem,
        NormalModeComplete,
        HeroicModeComplete,
        LegendaryModeComplete,
        Skipped = 255
    }
}
