/*
 * Clicking this button calls LeftSlideBoxButtonClick on the main menu left slide box controller.
 */
using UnityEngine;
using Assets.Scripts.GUI.MainMenu.MainMenu_LeftSlideBox;

public class Button_MainMenu_LeftSlideBoxClose : MonoBehaviour {

    void OnClick()
    {
        LegendaryTeam.Instance.MainMenuLeftSlideBoxController.LeftSlideBoxButtonClick();
    }
}
