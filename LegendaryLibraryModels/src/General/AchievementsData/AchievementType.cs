/*
 * Achievement categories as ints 0 to 13 in written order. GearUp, Recruit, RecruitHero, Upgrade
 * and Spend rename earlier members, so ToString on a shared value may print either name.
 */
namespace LegendaryLibrary.Models.General.AchievementsData
{
    public enum AchievementType
    {
        Kill = 0,
        Progress,
        SpendMoney,
        HeroLevelUp,
        Gear,
        LearnSkill,
        RankUp,
        RecruitAHero,
        UpgradeAnItem,
        Survival,
        Unlock,
        HeroImprovement,
        Daily,
        DailyRecurring,
        GearUp = Gear,
        Recruit = RecruitAHero,
        Upgrade = UpgradeAnItem,
        RecruitHero = RecruitAHero,
        Spend = SpendMoney
    }
}
