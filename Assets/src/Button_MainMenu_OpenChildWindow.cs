/*
 * On click, opens the child window chosen in the inspector without resource bars. When the target
 * is the debug menu, the button hides itself in a Google Play Store client.
 */
using Assets.Scripts.GUI.Window;
using LegendaryLibrary.Models.General;
using UnityEngine;

public class Button_MainMenu_OpenChildWindow : MonoBehaviour
{
    public WindowIdentifiers TargetWindow;

    private void OnEnable()
    {
        // Only a debug-menu target is checked on enable; buttons for other windows keep their
        // active state.
        if (TargetWindow != WindowIdentifiers.MainMenuDebug)
        {
            return;
        }
        
        // Deactivates the button in the Google Play Store environment and keeps it active in every
        // other environment.
        gameObject.SetActive(ClientEnvironmentController.Instance.ClientEnvironment != ClientEnvironment.GooglePlayStore);
    }

    private void OnClick()
    {
        LegendaryTeam.Instance.CommonUIController.FireOtherGuiButtonPressed();
        WindowController.Instance.OpenChildWindow(TargetWindow, false, true, VisibleResourceBars.None);
    }
}
