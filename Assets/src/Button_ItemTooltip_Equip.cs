/*
 * On click, equips the item shown in the victory screen's tooltip, then hides the earned-item glow
 * and closes the tooltip.
 */
using UnityEngine;

public class Button_ItemTooltip_Equip : MonoBehaviour
{
    #region Unity Events

    void OnClick()
    {
        LegendaryTeam.Instance.GameController.VictoryScreenScript.ItemTooltipEquipItem();
        LegendaryTeam.Instance.GameController.VictoryScreenScript.HideEarnedItemGlow();
        LegendaryTeam.Instance.GameController.VictoryScreenScript.CloseItemTooltip();
    }
    #endregion
}
