/*
 * Scroll-menu button that sets up survival (Eternal) mode on a random stage. Its active state is
 * recomputed in Start and OnEnable. When the button is inactive, clicking or hovering shows a
 * tooltip giving the reason.
 */
using Assets.Scripts.GUI.CommonUI;

using LegendaryLibrary;
using LegendaryLibrary.Models.General;

using UnityEngine;

using Random = UnityEngine.Random;


public class Button_Map_StartSurvivalFromScrollMenu : LegendaryButtonExtensions.LegendaryScrollViewButton
{
    protected override void OnEnable()
    {
        base.OnEnable();

        // Active when three things hold. First, the player is not in a dwarf tutorial step, or has
        // reached stage 1. Second, the highest mode is Ultimate or Heroic, or stage 20 has been
        // reached. Third, no tutorial is marking a target. For example, Normal mode at stage 19
        // stays inactive.
        ChangeActiveness( ( LT.CurrentTutorialStep != TutorialSteps.DwarfPlusButtonClick &&
                            LT.CurrentTutorialStep != TutorialSteps.DwarfsClick || LT.UserData.MaxAchievedMapId >= 1 )
                          && ( LT.UserData.MaxAchievedMapMode == MapData.MapModes.Ultimate ||
                               LT.UserData.MaxAchievedMapMode == MapData.MapModes.Heroic ||
                               LT.UserData.MaxAchievedMapId >= 20 )
                          && ( LT.TutorialController == null || !LT.TutorialController.IsMarking ) );
    }

    private void OnClick()
    {
        // An open helper tooltip is closed before the new action.
        if ( LT.CommonUIController.HelperItemToolTip.IsToolTipOpened )
        {
            LT.CommonUIController.HelperItemToolTip.CloseToolTip( true );
        }

        if ( IsActive )
        {
            // Turns off the automated map and sets the battle mode to Eternal.
            LT.MapController.IsAutomatedMap = false;
            LT.Game.CurrentBattleMode = BattleModes.Eternal;
            // The int overload excludes 25, so the stage is drawn from 1 to 24.
            LT.MapController.SelectedStageId25 = Random.Range( 1, 25 );
        }
        else
        {
            // The tutorial text is shown only during the dwarf steps while map navigation is
            // disabled. In every other case the survival-disabled text is shown.
            if ( ( LT.CurrentTutorialStep == TutorialSteps.DwarfPlusButtonClick || LT.CurrentTutorialStep == TutorialSteps.DwarfsClick ) &&
                 LT.MapController.DisableMapNavigate )
            {
                LegendaryTeam.Instance.CommonUIController.HelperItemToolTip.InitializeHelperToolTip( transform, gameObject.GetComponent<BoxCollider>(), Loc.Tutorial_DisabledButtonTooltip,
                                                                                                    Vector3.zero, ArrowPositionTypes.Bottom, ToolTipPositionTypes.Center, true, true );
            }
            else
            {
                LegendaryTeam.Instance.CommonUIController.HelperItemToolTip.InitializeHelperToolTip( transform, gameObject.GetComponent<BoxCollider>(), Loc.Survival_DisabledButton,
                                                                                                    Vector3.zero, ArrowPositionTypes.Bottom, ToolTipPositionTypes.Center, true, true );
            }
        }
    }

    protected override void Start()
    {
        base.Start();

        // Same condition as OnEnable, applied when the button first starts.
        ChangeActiveness( ( LT.CurrentTutorialStep != TutorialSteps.DwarfPlusButtonClick &&
                            LT.CurrentTutorialStep != TutorialSteps.DwarfsClick || LT.UserData.MaxAchievedMapId >= 1 )
                          && ( LT.UserData.MaxAchievedMapMode == MapData.MapModes.Ultimate ||
                               LT.UserData.MaxAchievedMapMode == MapData.MapModes.Heroic ||
                               LT.UserData.MaxAchievedMapId >= 20 )
                          && ( LT.TutorialController == null || !LT.TutorialController.IsMarking ) );
    }

    private void OnHover()
    {
        if ( !IsActive )
        {
            // Hover shows the same reason as a click on the inactive button.
            if ( ( LT.CurrentTutorialStep == TutorialSteps.DwarfPlusButtonClick || LT.CurrentTutorialStep == TutorialSteps.DwarfsClick ) &&
                 LT.MapController.DisableMapNavigate )
            {
                LegendaryTeam.Instance.CommonUIController.HelperItemToolTip.InitializeHelperToolTip( transform, gameObject.GetComponent<BoxCollider>(), Loc.Tutorial_DisabledButtonTooltip,
                                                                                                    Vector3.zero, ArrowPositionTypes.Bottom, ToolTipPositionTypes.Center, true, true );
            }
            else
            {
                LegendaryTeam.Instance.CommonUIController.HelperItemToolTip.InitializeHelperToolTip( transform, gameObject.GetComponent<BoxCollider>(), Loc.Survival_DisabledButton,
                                                                                                    Vector3.zero, ArrowPositionTypes.Bottom, ToolTipPositionTypes.Center, true, true );
            }
        }
    }
}
