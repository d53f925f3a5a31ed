/*
 * Steps the flag editor's current part one position when clicked, after firing the shared
 * secondary button-press event.
 */
using System;
using UnityEngine;

public class Button_Guild_ChangeFlagItem : MonoBehaviour
{
    public ChangeDirection ChangeDirection;

    private void OnClick()
    {
        LegendaryTeam.Instance.CommonUIController.FireOtherGuiButtonPressed();
        // Convert.ToBoolean turns any nonzero ChangeDirection value into true, which ChangeItem
        // treats as a step left.
        LegendaryTeam.Instance.GuildController.FlagCustomizationController.Window_EditFlag.ChangeItem(Convert.ToBoolean(ChangeDirection));
    }
}
