/*
 * Scroll-view button that zooms the map out. Its active state is set from two sources: the
 * tutorial progress check in Start and OnEnable, and the map state check in CheckRequirements.
 */
using Assets.Scripts.GUI.CommonUI;

using LegendaryLibrary.Models.General;

namespace Assets.Scripts.GUI.Map
{
    public class Button_Map_ZoomOut : LegendaryButtonExtensions.LegendaryScrollViewButton
    {
        public override bool CheckRequirements( bool changeActivenessDueToResult = true )
        {
            // Active only when no stage is forced (ForcedStageId zero or below), waypoints are
            // enabled, and no tutorial is marking a target.
            bool result = LT.MapController.ForcedStageId <= 0 && !LT.MapController.DisableWaypoints && ( LT.TutorialController == null || !LT.TutorialController.IsMarking );

            ChangeActiveness( result );

            return result;
        }

        private void OnClick()
        {
            if ( !IsActive )
            {
                return;
            }

            LT.MapController.ZoomOut();
        }

        protected override void Start()
        {
            base.Start();

            // Because && binds tighter than ||, this reads as: step past KnightClick AND (not in a
            // dwarf step OR stage 1 reached), OR stage 2 reached. For example, DwarfsClick with
            // MaxAchievedMapId 0 gives inactive, and MaxAchievedMapId 2 gives active at any step.
            ChangeActiveness( LT.CurrentTutorialStep > TutorialSteps.KnightClick && ( LT.CurrentTutorialStep != TutorialSteps.DwarfPlusButtonClick &&
                                                                                      LT.CurrentTutorialStep != TutorialSteps.DwarfsClick || LT.UserData.MaxAchievedMapId >= 1 )
                              || LT.UserData.MaxAchievedMapId == 2 );
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            // Repeats the Start check each time the button is re-enabled, so the state follows the
            // current tutorial progress.
            ChangeActiveness( LT.CurrentTutorialStep > TutorialSteps.KnightClick && ( LT.CurrentTutorialStep != TutorialSteps.DwarfPlusButtonClick &&
                                                                                      LT.CurrentTutorialStep != TutorialSteps.DwarfsClick || LT.UserData.MaxAchievedMapId >= 1 )
                              || LT.UserData.MaxAchievedMapId == 2 );
        }
    }
}
