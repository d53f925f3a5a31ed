/*
 * Clicking fires the button-pressed notification and asks the item upgrade controller to repeat
 * the upgrade.
 */
using UnityEngine;

public class Button_ItemUpgrade_UpgradeAgain : MonoBehaviour
{
    private void OnClick()
    {
        LegendaryTeam.Instance.CommonUIController.FireGuiButtonPressed();
        LegendaryTeam.Instance.VaultController.ItemUpgrade.UpgradeAgain();
    }
}
