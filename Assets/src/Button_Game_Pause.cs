using UnityEngine;

// Category  : GUI Event
// Script Name : Button_Game_Pause
// Ingame Pause Operations

public class Button_Game_Pause : MonoBehaviour {

    #region Event & RPC Functions
    /// <summary>
    /// Plays the common button feedback first, then pauses the game.
    /// </summary>
    void OnClick()
    {
        LegendaryTeam.Instance.CommonUIController.FireGuiButtonPressed();
        LegendaryTeam.Instance.GameController.PauseGame();
    }
    #endregion
}
