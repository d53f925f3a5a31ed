/*
 * Colours a button green once in Awake. On click it fires the common button-pressed event and
 * opens the HowDoI child window with no resource bars.
 */
using Assets.Scripts.GUI.Window;
using UnityEngine;

public class Button_HowDoI : MonoBehaviour
{
    public UISprite Sprite;
    public UILabel Label;

    void Awake()
    {
        Sprite.color = CommonUIController.CommonBgGreenColor;
        Label.color = CommonUIController.CommonLabelGreenColor;
    }

    void OnClick()
    {
        LegendaryTeam.Instance.CommonUIController.FireGuiButtonPressed();
        WindowController.Instance.OpenChildWindow(WindowIdentifiers.HowDoI, false, true, VisibleResourceBars.None, null);
    }
}
