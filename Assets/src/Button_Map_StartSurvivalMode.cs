/*
 * Starts survival (Eternal) mode setup after windows close. A click subscribes to the static
 * WindowClosed event and closes the enter-fight collection window.
 */
using Assets.Scripts.GUI.Window;

using LegendaryLibrary;

using UnityEngine;

using Random = UnityEngine.Random;


public class Button_Map_StartSurvivalMode : MonoBehaviour
{
    private void OnClick()
    {
        LegendaryTeam.Instance.CommonUIController.FireGuiButtonPressed();
        // The subscription is made before the close call, so a close event raised during that call
        // is also caught.
        WindowController.WindowClosed += ArenaSelection_WindowClosed;
        WindowController.Instance.CloseChildWindow( WindowIdentifiers.EnterFightButtonCollection );
    }

    private void ArenaSelection_WindowClosed( WindowData windowData )
    {
        // Closings of any other window are ignored and the handler stays subscribed. Only the
        // MapArenaSelection window triggers setup.
        if ( windowData.WindowIdentifier != WindowIdentifiers.MapArenaSelection )
        {
            return;
        }

        // Unsubscribing stops later window closings from running the setup again.
        WindowController.WindowClosed -= ArenaSelection_WindowClosed;

        LegendaryTeam.Instance.MapController.IsAutomatedMap = false;
        LegendaryTeam.Instance.Game.CurrentBattleMode = BattleModes.Eternal;
        // The stage is drawn from 1 to 24, since the int overload excludes 25.
        LegendaryTeam.Instance.MapController.SelectedStageId25 = Random.Range( 1, 25 );
    }
}
