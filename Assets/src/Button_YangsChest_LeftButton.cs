/*
 * Chest window button, coloured green on wake, that plays the button-press feedback and asks the
 * chest controller to send its sell-item request to the server.
 */
using UnityEngine;

public class Button_YangsChest_LeftButton : MonoBehaviour
{
    public UISprite Sprite;
    public UISprite IconSprite;
    public UILabel Label;

    private void Awake()
    {
        Sprite.color = CommonUIController.CommonBgGreenColor;
        Label.color = CommonUIController.CommonLabelGreenColor;
    }

    private void OnClick()
    {
        LegendaryTeam.Instance.CommonUIController.FireGuiButtonPressed();
        LegendaryTeam.Instance.YangsChestController.SendSellItemRequestToServer();
    }
}
