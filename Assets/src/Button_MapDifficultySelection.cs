/*
 * Handles clicks and hovers on the map's difficulty selection button. When the button is active, a
 * click switches the game to offline battle mode and opens the stage difficulty window. When it is
 * inactive, click and hover only show a disabled-button tooltip; during two tutorial steps, while
 * map navigation is disabled, a separate tutorial message is shown instead.
 */
using Assets.Scripts.GUI.CommonUI;
using Assets.Scripts.GUI.Window;
using LegendaryLibrary.Models.General;
using UnityEngine;

public class Button_MapDifficultySelection : Assets.Scripts.GUI.CommonUI.LegendaryButtonExtensions.LegendaryScrollViewButton
{
    private void OnClick()
    {
        if (!IsActive)
        {
            // The tutorial tooltip is used only when the current step is one of these two and
            // DisableMapNavigate is set. In every other inactive case the difficulty tooltip below
            // is shown, anchored to the left rather than centred.
            if(LT.CurrentTutorialStep == TutorialSteps.Stage1Level2IslandFirstRunCompleted || LT.CurrentTutorialStep == TutorialSteps.Stage1MapDifficultySelection)
            {
                if(LT.MapController.DisableMapNavigate)
                {
                    LegendaryTeam.Instance.CommonUIController.HelperItemToolTip.InitializeHelperToolTip(transform, gameObject.GetComponent<BoxCollider>(), Loc.Tutorial_DisabledButtonTooltip, Vector3.zero, ArrowPositionTypes.Bottom, ToolTipPositionTypes.Center, true);
                    return;
                }
            }
            LegendaryTeam.Instance.CommonUIController.HelperItemToolTip.InitializeHelperToolTip(transform, gameObject.GetComponent<BoxCollider>(), Loc.DifficultySelection_DisabledButton, Vector3.zero, ArrowPositionTypes.Bottom, ToolTipPositionTypes.Left, true);
            return;
        }
        LT.Game.CurrentBattleMode = BattleModes.Offline;
        WindowController.Instance.OpenChildWindow(WindowIdentifiers.StageSelectionDifficulty);
    }

    /// <summary>
    /// Hovering over an active button does nothing; only the inactive branch of OnClick is repeated
    /// here.
    /// </summary>
    private void OnHover()
    {
        if (!IsActive)
        {
            if (LT.CurrentTutorialStep == TutorialSteps.Stage1Level2IslandFirstRunCompleted || LT.CurrentTutorialStep == TutorialSteps.Stage1MapDifficultySelection)
            {
                if (LT.MapController.DisableMapNavigate)
                {
                    LegendaryTeam.Instance.CommonUIController.HelperItemToolTip.InitializeHelperToolTip(transform, gameObject.GetComponent<BoxCollider>(), Loc.Tutorial_DisabledButtonTooltip, Vector3.zero, ArrowPositionTypes.Bottom, ToolTipPositionTypes.Center, true);
                    return;
                }
            }
            LegendaryTeam.Instance.CommonUIController.HelperItemToolTip.InitializeHelperToolTip(transform, gameObject.GetComponent<BoxCollider>(), Loc.DifficultySelection_DisabledButton, Vector3.zero, ArrowPositionTypes.Bottom, ToolTipPositionTypes.Left, true);
            return;
        }
    }
}
