/*
 * Opens or closes a clipped settings bar through an Animator bool on click, and closes it when the
 * general settings window opens. It listens for opened windows only while enabled.
 */
using Assets.Scripts.GUI.Window;
using UnityEngine;

public class Button_MainMenu_ToggleSettingsBar : MonoBehaviour
{
    public Animator ClippedBarAnimator;

    void OnEnable()
    {
        WindowController.WindowOpened += MainMenuToggle_WindowOpened;
    }

    void OnDisable()
    {
        WindowController.WindowOpened -= MainMenuToggle_WindowOpened;
    }

    void OnClick()
    {
        LegendaryTeam.Instance.CommonUIController.FireOtherGuiButtonPressed();
        // Writes the inverse of the animator's current value, so the animator parameter is the
        // only stored open state.
        ClippedBarAnimator.SetBool("IsOpened", !ClippedBarAnimator.GetBool("IsOpened"));
    }

    void MainMenuToggle_WindowOpened(WindowData window)
    {
        if (window.WindowIdentifier != WindowIdentifiers.MainMenuGeneralSettings)
            return;

        //Edit this in case of menu customization
        ClippedBarAnimator.SetBool("IsOpened", false);
    }
}
