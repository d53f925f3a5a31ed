/*
 * On click, fires the GUI button-press event, then resumes the game only if it is currently
 * paused.
 */
using UnityEngine;

// Category  : GUI Event
// Script Name : Button_Game_Resume

public class Button_Game_Resume : MonoBehaviour {

    #region Event & RPC Functions
    void OnClick()
    {
        LegendaryTeam.Instance.CommonUIController.FireGuiButtonPressed();

        // The press event has already fired even when this returns early.
        if (!LegendaryTeam.Instance.GameController.GameIsPaused)
        {
            return;
        }

        LegendaryTeam.Instance.GameController.ResumeGame(true);
    }
    #endregion
}
