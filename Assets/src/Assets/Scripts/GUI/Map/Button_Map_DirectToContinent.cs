using LegendaryLibrary.Models.General;

using UnityEngine;


namespace Assets.Scripts.GUI.Map
{
    public class Button_Map_DirectToContinent : MonoBehaviour
    {
        public MapData.MapTypes TargetContinent;

        private void OnClick()
        {
            // Navigation is blocked while the tutorial marks a target, so the player cannot leave
            // the highlighted area.
            if ( LegendaryTeam.Instance != null && LegendaryTeam.Instance.TutorialController != null && LegendaryTeam.Instance.TutorialController.IsMarking )
            {
                return;
            }

            // Animated, as the map's other zooms are: only that path leaves the zoomed-out state (IsZoomedOut, the continents' areas).
            LegendaryTeam.Instance.MapController.NavigateToContinent( TargetContinent, true );
        }
    }
}
