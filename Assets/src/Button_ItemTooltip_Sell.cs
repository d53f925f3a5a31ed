/*
 * On click, hides the earned-item glow, then sells the tooltip's item through the victory screen
 * script.
 */
using UnityEngine;

public class Button_ItemTooltip_Sell : MonoBehaviour
{
    #region Unity Events
    void OnClick()
    {
        LegendaryTeam.Instance.GameController.VictoryScreenScript.HideEarnedItemGlow();
        LegendaryTeam.Instance.GameController.VictoryScreenScript.ItemTooltipSellItem();
    }
    #endregion
}
