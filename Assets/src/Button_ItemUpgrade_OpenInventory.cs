/*
 * Clicking opens the item-selection child window and raises the gems window's select-item event.
 * Enabling the button shows its shining sprite and disabling it hides the sprite.
 */
using Assets.Scripts.GUI.Window;
using UnityEngine;

public class Button_ItemUpgrade_OpenInventory : MonoBehaviour
{
    public Animator ShiningAnimator;
    public UILabel SelectLabel;
    public UISprite ShiningSprite;
    private void OnClick()
    {
        LegendaryTeam.Instance.CommonUIController.FireGuiButtonPressed();

        WindowController.Instance.OpenChildWindow(WindowIdentifiers.SelectUpgrade);
        LegendaryTeam.Instance.VaultController.ItemUpgrade.ItemUpgradeGemsWindow.FireSelectItemButtonClickedEvent();
    }

    private void OnEnable()
    {
        // The sprite is switched on only after a later fixed update, not inside OnEnable itself.
        LegendaryTeam.Instance.DoAfterFixedUpdate(() => { ShiningSprite.enabled = true; });
    }

    private void OnDisable()
    {
        ShiningSprite.enabled = false;
    }
}
