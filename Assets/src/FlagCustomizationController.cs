/*
 * Each time it is enabled, it reloads the flag editor's sprites from the stored visual and points
 * the editor's colour swatches at the banner.
 */
using UnityEngine;

public class FlagCustomizationController : MonoBehaviour
{
    #region Public Properties

    public Window_EditFlag Window_EditFlag;

    #endregion Public Properties

    #region Monobehaviour Events

    private void OnEnable()
    {
        Window_EditFlag.SetFlagVisual();
        Window_EditFlag.BannerAssetType = SelectedBannerAssetType.Banner;
    }

    #endregion Monobehaviour Events
}
