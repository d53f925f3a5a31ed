/*
 * Opens the enter-fight button collection window. It shows an explanatory tooltip when the button
 * is disabled, on click or on hover.
 */
using Assets.Scripts.GUI;
using Assets.Scripts.GUI.CommonUI;
using Assets.Scripts.GUI.Window;

using LegendaryLibrary.Models.General;

using UnityEngine;


public class Button_Map_OpenMapContainerWindows : LegendaryTeamButton
{
    private void OnClick()
    {
        // Clicks are ignored while the big loading screen is visible.
        if ( LT.LoadingController.BigLoadingScreenTransform.gameObject.activeInHierarchy )
        {
            return;
        }

        // Any open helper tooltip is closed first, so a new tooltip or the window does not appear
        // over it.
        if ( LT.CommonUIController.HelperItemToolTip.IsToolTipOpened )
        {
            LT.CommonUIController.HelperItemToolTip.CloseToolTip( true );
        }

        if ( IsActive )
        {
            LT.CommonUIController.FireEnterFightButtonPressed();
            WindowController.Instance.OpenChildWindow( WindowIdentifiers.EnterFightButtonCollection, true, true, VisibleResourceBars.Current );
        }
        else
        {
            // DisabledFromTutorialManager selects the text. When it is false, the arena text is
            // shown. When it is true, the tutorial text is shown. The tooltip is anchored to this
            // button's BoxCollider.
            LegendaryTeam.Instance.CommonUIController.HelperItemToolTip.InitializeHelperToolTip( transform, gameObject.GetComponent<BoxCollider>(),
                                                                                                !DisabledFromTutorialManager ?
                                                                                                    Loc.Get( "Arena_TutorialDisabledButton" ) :
                                                                                                    Loc.Get( "Tutorial_DisabledButtonTooltip" ),
                                                                                                Vector3.zero, ArrowPositionTypes.Bottom, ToolTipPositionTypes.Right, true, true );
        }
    }

    /// <summary>
    /// Hovering over the inactive button shows the same tooltip as clicking it.
    /// </summary>
    private void OnHover()
    {
        if ( !IsActive )
        {
            LegendaryTeam.Instance.CommonUIController.HelperItemToolTip.InitializeHelperToolTip( transform, gameObject.GetComponent<BoxCollider>(),
                                                                                                !DisabledFromTutorialManager ?
                                                                                                    Loc.Get( "Arena_TutorialDisabledButton" ) :
                                                                                                    Loc.Get( "Tutorial_DisabledButtonTooltip" ),
                                                                                                Vector3.zero, ArrowPositionTypes.Bottom, ToolTipPositionTypes.Right, true, true );
        }
    }
}
