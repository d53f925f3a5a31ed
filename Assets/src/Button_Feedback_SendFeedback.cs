/*
 * On click, asks the main menu's HTML screen to create a web view of the Support type.
 */
using Assets.Scripts.GUI.Window;
using UnityEngine;

public class Button_Feedback_SendFeedback : MonoBehaviour
{
    void OnClick()
    {
        LegendaryTeam.Instance.MainMenuController.HTMLScreen.CreateWebView(HTMLScreen.HTMLScreenType.Support, false);
    }
}
