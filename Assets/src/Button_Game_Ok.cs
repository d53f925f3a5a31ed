using UnityEngine;

// Kategori   : GUI Event
// Script adý : Button_Game_Ok
// Oyun durumu küçük bir pencere içinde gösterilirken, tamam butonu bu pencerenin kapatýlmasýný iþleyen scripttir.

public class Button_Game_Ok : MonoBehaviour {

    #region Event & RPC Functions
    /// <summary>
    /// Returns the player from the small game-status window to the main menu.
    /// </summary>
    void OnClick()
    {
        LegendaryTeam.Instance.OpenWindow(LegendaryTeamWindows.MainMenu);
    }
    #endregion
}
