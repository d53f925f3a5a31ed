/*
 * Awake caches the vault controller and colours the button green. A click then fires the
 * button-pressed notification and swaps items through the cached controller.
 */
using LegendaryLibrary.Models.Documents.User;
using UnityEngine;

public class Button_Vault_SwapItems : MonoBehaviour
{
    public UISprite Sprite;
    public UILabel Label;

    private VaultController _vaultController;

    private void Awake()
    {
        // Caching here requires LegendaryTeam.Instance and its VaultController to exist before
        // this object wakes.
        _vaultController = LegendaryTeam.Instance.VaultController;
        Sprite.color = CommonUIController.CommonBgGreenColor;
        Label.color = CommonUIController.CommonLabelGreenColor;
    }

    private void OnClick()
    {
        LegendaryTeam.Instance.CommonUIController.FireGuiButtonPressed();
        
        _vaultController.SwapItems();
    }
}
