/*
 * When the button is active, a click opens the item upgrade window with no preselected item. When
 * it is inactive, a click or hover shows a helper tooltip instead of opening anything.
 */
using Assets.Scripts.GUI.CommonUI.LegendaryButtonExtensions;
using Assets.Scripts.GUI.Window;
using LegendaryLibrary.Models.General;
using UnityEngine;
using LegendaryLibrary.Models.Documents.User;
public class Button_OpenUpgradeItem : LegendaryScrollViewButton
{
    private void OnClick()
    {
        // Any open tooltip is closed first, so a click never leaves an earlier tooltip on screen.
        if (LT.CommonUIController.HelperItemToolTip.IsToolTipOpened)
        {
            LT.CommonUIController.HelperItemToolTip.CloseToolTip(true);
        }

        if (!IsActive)
        {
            // The text depends on DisabledFromTutorialManager: when it is false the
            // upgrade-specific message is shown, otherwise the generic tutorial message.
            LT.CommonUIController.HelperItemToolTip.InitializeHelperToolTip(this.transform, gameObject.GetComponent<BoxCollider>(),
                !DisabledFromTutorialManager ? Loc.Get("Upgrade_TutorialDisabledButton") : Loc.Get("Tutorial_DisabledButtonTooltip"));
            return;
        }
        LT.CommonUIController.FireGuiButtonPressed();
        // A null item, SlotTypes.None and index 0, with the final flag set to true, open the
        // window without a chosen item.
        LT.VaultController.ItemUpgrade.InitializeItemUpgradeWindow(null, SlotTypes.None, 0, true);
    }

    private void OnHover()
    {
        if (!IsActive)
        {
            LT.CommonUIController.HelperItemToolTip.InitializeHelperToolTip(this.transform, gameObject.GetComponent<BoxCollider>(),
                !DisabledFromTutorialManager ? Loc.Get("Upgrade_TutorialDisabledButton") : Loc.Get("Tutorial_DisabledButtonTooltip"));
        }
    }
}
