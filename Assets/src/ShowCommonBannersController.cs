/*
 * Prepares and opens the shared banner child window. By default it shows the convert-to-Facebook
 * view with a large picture chosen by banner type. The arena and survival unlock banners show
 * their own object group instead.
 */
using Assets.Scripts.GUI.Window;
using UnityEngine;

public class ShowCommonBannersController : MonoBehaviour
{
    public GameObject ButtonConvertAccountClicked;
    public GameObject ButtonCancelClicked;
    public Transform ConvertFacebookObjectsTransform;
    public Transform ArenaUnlockedObjectsTransform;
    public Transform SurvivalUnlockedObjectsTransform;
    public UISprite FacebookProfileSprite;
    public UISprite FacebookBigProfileSprite;
    /// <summary>
    /// Atlas sprite names for the banner pictures, kept out of the inspector.
    /// </summary>
    [HideInInspector] public string BossFightSpriteName = "facebookAdvantages_FacebookBossFight";
    [HideInInspector] public string PvpSurvivalSpriteName = "facebookAdvantages_FacebookPvpSurvival";
    [HideInInspector] public string ClaimRequestEnergySpriteName = "facebookAdvantages_FacebookClaimRequestEnergy";
    [HideInInspector] public string ShareHighScoreSpriteName = "facebookAdvantages_FacebookShareHighScore";
    [HideInInspector] public string CommonProfilePictureSpriteName = "facebookAdvantages_FacebookCommonProfilePicture";

    /// <summary>
    /// Set FacebookProfileSprite and FacebookBigProfileSprite sprites and banner objects according to bannerType, then open the window.
    /// </summary>
    public void ArrangeBannerSpritesAndOpenWindow(BannerTypes bannerType, bool isCloseButtonOpened = true)
    {
        // Every group is reset first, so a banner opened after an unlock banner does not keep the
        // unlock objects visible.
        ConvertFacebookObjectsTransform.gameObject.SetActive(true);
        ArenaUnlockedObjectsTransform.gameObject.SetActive(false);
        SurvivalUnlockedObjectsTransform.gameObject.SetActive(false);

        FacebookProfileSprite.spriteName = CommonProfilePictureSpriteName;
        switch (bannerType)
        {
            case BannerTypes.KillBossBanner:
                FacebookBigProfileSprite.spriteName = BossFightSpriteName;
                break;

            case BannerTypes.OpenSurvivalModeBanner:
                FacebookBigProfileSprite.spriteName = PvpSurvivalSpriteName;
                break;

            case BannerTypes.OpenEnergyRequestWindowBanner:
                FacebookBigProfileSprite.spriteName = ClaimRequestEnergySpriteName;
                break;

            case BannerTypes.VictoryScreenFriendsBanner:
                FacebookBigProfileSprite.spriteName = ShareHighScoreSpriteName;
                break;

            // Unlock banners leave FacebookBigProfileSprite unchanged. Unlisted banner types keep
            // the convert view with whatever large picture was set last.
            case BannerTypes.ArenaUnlockedBanner:
                ConvertFacebookObjectsTransform.gameObject.SetActive(false);
                SurvivalUnlockedObjectsTransform.gameObject.SetActive(false);
                ArenaUnlockedObjectsTransform.gameObject.SetActive(true);
                break;

            case BannerTypes.SurvivalUnlockedBanner:
                ConvertFacebookObjectsTransform.gameObject.SetActive(false);
                ArenaUnlockedObjectsTransform.gameObject.SetActive(false);
                SurvivalUnlockedObjectsTransform.gameObject.SetActive(true);
                break;
        }
        // isCloseButtonOpened, true unless the caller says otherwise, is passed on to the window
        // controller.
        WindowController.Instance.OpenChildWindow(WindowIdentifiers.ConvertToFacebook, false, isCloseButtonOpened);
    }
}
