/*
 * Passes a click to the main menu's left slide box controller.
 */
using UnityEngine;

public class Button_MainMenu_LeftSlideBoxOpen : MonoBehaviour
{
    private void OnClick()
    {
        // The controller is reached through the LegendaryTeam singleton, so that instance must
        // exist before any click.
        LegendaryTeam.Instance.MainMenuLeftSlideBoxController.LeftSlideBoxButtonClick();
    }
}
