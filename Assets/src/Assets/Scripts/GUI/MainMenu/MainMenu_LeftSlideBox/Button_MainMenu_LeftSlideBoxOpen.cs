/*
 * A button whose click calls the left slide box button handler on the main menu controller.
 */
using UnityEngine;

namespace Assets.Scripts.GUI.MainMenu.MainMenu_LeftSlideBox
{
    public class Button_MainMenu_LeftSlideBoxOpen : LegendaryTeamButton
    {
        void OnClick()
        {
            LT.MainMenuLeftSlideBoxController.LeftSlideBoxButtonClick();
        }
    }
}
