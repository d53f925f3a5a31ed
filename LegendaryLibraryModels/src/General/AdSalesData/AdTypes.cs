/*
 * Ad kinds as int codes in steps of ten, from None 0 to GoldReward 180. Every name has its own
 * value, so near-twins such as Offerwall 40 and OfferWall 80 stay distinct.
 */
namespace LegendaryLibrary.Models.General.AdSalesData {
    public enum AdTypes {
        None = 0,
        Static = 10,
        Interstisitals = 20,
        Video = 30,
        Offerwall = 40,
        VideoAds = 50,
        InterstitialAds = 60,
        BrandEngage = 70,
        OfferWall = 80,
        Interstitial = 90,
        InterstitialVideo = 100,
        Interstitial_Map = 110,
        RewardedVideo = 120,
        ShuffleUsed = 130,
        FreeGold = 140,
        AutoVideo = 150,
        PvPStart = 160,
        InterstitialMapStageBegun = 170,
        GoldReward = 180
    }
}
