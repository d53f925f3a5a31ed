using UnityEngine;

// Kategori   : GUI Event
// Script adý : Button_Game_OnlineResume
// Oyun iptal edilirken gösterilen butonun onclick iþlevleri.
public class Button_Game_OnlineResume : MonoBehaviour
{

    #region Event & RPC Functions

    /// <summary>
    /// Resumes the game from the button shown while a game is being cancelled.
    /// </summary>
    void OnClick()
    {
        LegendaryTeam.Instance.GameController.ResumeGame(true);
    }

    #endregion

}
