/*
 * Plays the GUI button event, runs the game controller's back-to-menu steps, then opens the main
 * menu window.
 */
using Assets.Scripts.GUI.Window;

public class Button_Game_BackToMenu : UnityEngine.MonoBehaviour 
{
    private void OnClick()
    {
        LegendaryTeam.Instance.CommonUIController.FireGuiButtonPressed();
        LegendaryTeam.Instance.GameController.BackToMenuDuringGameOperations();
        LegendaryTeam.Instance.OpenWindow(LegendaryTeamWindows.MainMenu);
    }
}
