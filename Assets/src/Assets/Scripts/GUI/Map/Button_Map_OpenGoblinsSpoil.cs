/*
 * Opens the goblin spoil window as a child window, with the currency bar shown.
 */
using Assets.Scripts.GUI.Window;

using LegendaryLibrary.Models.General;

using UnityEngine;


namespace Assets.Scripts.GUI.Map
{
    public class Button_Map_OpenGoblinsSpoil : MonoBehaviour
    {
        private void OnClick()
        {
            // Both conditions must hold: the map is zoomed out and the tutorial has reached the
            // goblin click step. Otherwise the click does nothing.
            if ( LegendaryTeam.Instance.MapController.IsZoomedOut && LegendaryTeam.Instance.CurrentTutorialStep >= TutorialSteps.ViewGoblinClick )
            {
                WindowController.Instance.OpenChildWindow( WindowIdentifiers.GoblinSpoil, false, true, VisibleResourceBars.Currency );
            }
        }
    }
}
