/*
 * Clicking fires the button-pressed notification and lets the vault controller equip or unequip
 * the selected item.
 */
using UnityEngine;

public class Button_Vault_Equip : MonoBehaviour
{
    public UISprite Sprite;
    public UILabel Label;

    private void OnClick()
    {
        LegendaryTeam.Instance.CommonUIController.FireGuiButtonPressed();
        LegendaryTeam.Instance.VaultController.EquipUnequipItem();
    }
}
