/*
 * A tab button. On click it fires the secondary button-press event and picks the flag part (shape,
 * icon or either colour) that the editor's arrow buttons step through.
 */
using UnityEngine;

public class GuildFlags_BannerAssetTypeButton : MonoBehaviour
{
    public BannerAssetTypes BannerAssetType;

    private void OnClick()
    {
        LegendaryTeam.Instance.CommonUIController.FireOtherGuiButtonPressed();
        LegendaryTeam.Instance.GuildController.FlagCustomizationController.Window_EditFlag.CurrentSelectedBannerAssetType = BannerAssetType;
    }
}
