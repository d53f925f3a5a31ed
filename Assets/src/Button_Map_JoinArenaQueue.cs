/*
 * Joins the arena queue only while the game runs as OnlineMode. Otherwise it shows a
 * cannot-connect error screen. The button press event fires in both cases.
 */
using Assets.Scripts.GUI.Window;

using UnityEngine;


public class Button_Map_JoinArenaQueue : MonoBehaviour
{
    private void OnClick()
    {
        LegendaryTeam.Instance.CommonUIController.FireGuiButtonPressed();

        if ( LegendaryTeam.Instance.Game is OnlineMode )
        {
            LegendaryTeam.Instance.MainMenuController.JoinArenaQueue();
        }
        else
        {
            LegendaryTeam.Instance.InformationScreenController.InitializeInformationScreen( InformationScreenTypes.Error, Loc.OnlineOffline_Cannot_connected_to_server );
        }
    }
}
