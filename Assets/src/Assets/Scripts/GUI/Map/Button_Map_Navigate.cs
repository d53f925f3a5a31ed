/*
 * Map button that switches to the neighbouring continent in NavigationDirection. It is enabled
 * only when no stage is forced and waypoints are not disabled.
 */
namespace Assets.Scripts.GUI.Map
{
    public class Button_Map_Navigate : LegendaryTeamButton
    {
        public MapController.ContinentSwitchDirection NavigationDirection;

        public override bool CheckRequirements( bool changeActivenessDueToResult = true )
        {
            bool result = LT.MapController.ForcedStageId <= 0 && !LT.MapController.DisableWaypoints;

            ChangeActiveness( result );

            return result;
        }

        private void OnClick()
        {
            // The click is ignored while the button is inactive.
            if ( !IsActive )
            {
                return;
            }

            LT.MapController.SwitchBetweenContinents( NavigationDirection );
        }
    }
}
