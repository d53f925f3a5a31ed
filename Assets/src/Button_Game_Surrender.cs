using UnityEngine;

// Category  : GUI Event
// Script Name : Button_Game_Surrender
// In Ai battles, surrender operation is handled in this button via this script.

public class Button_Game_Surrender : MonoBehaviour {

    #region Event & RPC Functions
    /// <summary>
    /// The game is resumed first, so a surrender made from the pause menu does not leave the game
    /// frozen.
    /// </summary>
    void OnClick()
    {
        LegendaryTeam.Instance.GameController.ResumeGame(true);

        // Online battles surrender through the server; otherwise the player's team is removed
        // locally.
        if (LegendaryTeam.Instance.Game.CurrentBattleMode == BattleModes.Online)
        {
            PhotonGameClient.Instance.PostPvpSurrenderBattleRequest();
        }
        else
        {
            // Each character is removed from the on-screen set and hidden before the team list is
            // cleared.
            foreach (var battleCharacter in LegendaryTeam.Instance.GameController.MyTeam)
            {
                LegendaryTeam.Instance.GameController.CharactersOnScreen.Remove(battleCharacter);
                battleCharacter.CharacterTransform.gameObject.SetActive(false);
            }

            LegendaryTeam.Instance.GameController.MyTeam.Clear();
            // Stops the AI, so the opponent no longer acts on a team that is now empty.
            LegendaryTeam.Instance.AIController.StopAIController();
        }
    }
    #endregion
}
