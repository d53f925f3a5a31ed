/*
 * Clicking fires the button-pressed notification and starts upgrading the item with the gem type
 * currently active in the gems window.
 */
using UnityEngine;

public class Button_ItemUpgrade_UpgradeItem : MonoBehaviour
{
    public UISprite Sprite;
    public UILabel Label;
    void OnClick()
    {
        LegendaryTeam.Instance.CommonUIController.FireGuiButtonPressed();

        LegendaryTeam.Instance.VaultController.ItemUpgrade.StartUpgradeItem(LegendaryTeam.Instance.VaultController.ItemUpgrade.ItemUpgradeGemsWindow.ActiveGemType);
    }
}
