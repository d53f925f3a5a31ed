/*
 * On click, opens the profile window of the current PvP opponent, using the game controller's
 * enemy user ID.
 */
using UnityEngine;


public class Button_Game_OpponentProfile : MonoBehaviour
{
    #region Event & RPC Functions

    void OnClick()
    {
        LegendaryTeam.Instance.OthersProfileScreenController.OpenOtherProfileWindow(LegendaryTeam.Instance.GameController.PvpEnemyUserID);
    }
    #endregion
}
