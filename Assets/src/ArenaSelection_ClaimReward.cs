/*
 * Handles the claim reward button. When the arena controller marks the reward not claimable, a
 * click only shows a helper tooltip with the claim hint; otherwise it fires the shared
 * button-pressed call and sends the claim request. Disabling the button closes that tooltip if it
 * is open.
 */
using LegendaryLibrary.Models.General.SocialData;
using UnityEngine;

public class ArenaSelection_ClaimReward : MonoBehaviour
{
    private void OnClick()
    {
        if (LegendaryTeam.Instance.ArenaSelectionController.IsRewardClaimable == false)
        {
            LegendaryTeam.Instance.CommonUIController.HelperItemToolTip.InitializeHelperToolTip(transform, GetComponent<BoxCollider>(), Loc.ArenaSelection_ClaimReward, Vector3.zero, ArrowPositionTypes.Top, ToolTipPositionTypes.Center);
            return;
        }

        LegendaryTeam.Instance.CommonUIController.FireGuiButtonPressed();
        LegendaryTeam.Instance.ArenaSelectionController.InGameRewardItemClaimRequest();
    }

    void OnDisable()
    {
        if (LegendaryTeam.Instance.CommonUIController.HelperItemToolTip.IsToolTipOpened)
        {
            LegendaryTeam.Instance.CommonUIController.HelperItemToolTip.CloseToolTip(true);
        }
    }
}
