/// <summary>
/// The common banners that ShowCommonBannersController opens.
/// </summary>
public enum BannerTypes
{
    VictoryScreenFriendsBanner,
    OpenSurvivalModeBanner,
    OpenEnergyRequestWindowBanner,
    KillBossBanner,
    ArenaUnlockedBanner,
    SurvivalUnlockedBanner
}
