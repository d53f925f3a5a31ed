using Assets.Scripts.GUI.CommonUI.LegendaryButtonExtensions;
using Assets.Scripts.GUI.Window;
using LegendaryLibrary.Models.General;
using UnityEngine;

public class Button_Mainmenu_Ranking : LegendaryScrollViewButton
{
    /// <summary>
    /// Any open tooltip is closed first so only one shows at a time. An active button opens the
    /// player list. An inactive one explains why it is disabled.
    /// </summary>
    void OnClick()
    {
        if (LT.CommonUIController.HelperItemToolTip.IsToolTipOpened)
        {
            LT.CommonUIController.HelperItemToolTip.CloseToolTip(closeImmediately: true);
        }
        if (IsActive)
        {
            LT.CommonUIController.FireGuiButtonPressed();
            WindowController.Instance.OpenChildWindow(WindowIdentifiers.PlayerList, true, true,
                       VisibleResourceBars.None,
                       null);
        }
        else
        {
            // When DisabledFromTutorialManager is false the ranking-specific text is used, and
            // when it is true the generic tutorial text. The same choice is made in OnHover.
            LegendaryTeam.Instance.CommonUIController.HelperItemToolTip.InitializeHelperToolTip(gameObject.transform, gameObject.GetComponent<BoxCollider>(), (!DisabledFromTutorialManager ? Loc.Get("Ranking_TutorialDisabledButton") :  Loc.Get("Tutorial_DisabledButtonTooltip")), new Vector3(0, 0, 0), ArrowPositionTypes.Bottom, ToolTipPositionTypes.Center, true, true);
        }
    }

    /// <summary>
    /// Closes any open tooltip, then shows either the disabled reason or the normal ranking
    /// tooltip.
    /// </summary>
    void OnHover()
    {
           if (LT.CommonUIController.HelperItemToolTip.IsToolTipOpened)
        {
            LT.CommonUIController.HelperItemToolTip.CloseToolTip(closeImmediately: true);
        }
        if (!IsActive)
        {

            LegendaryTeam.Instance.CommonUIController.HelperItemToolTip.InitializeHelperToolTip(gameObject.transform, gameObject.GetComponent<BoxCollider>(), (!DisabledFromTutorialManager ? Loc.Get("Ranking_TutorialDisabledButton") : Loc.Get("Tutorial_DisabledButtonTooltip")), new Vector3(0, 0, 0), ArrowPositionTypes.Bottom, ToolTipPositionTypes.Center, true, true);
        }
        else
        {
            LegendaryTeam.Instance.CommonUIController.HelperItemToolTip.InitializeHelperToolTip(gameObject.transform, gameObject.GetComponent<BoxCollider>(), Loc.Get("MainMenu_ToolTip_Ranking"), new Vector3(0, 0, 0), ArrowPositionTypes.Bottom, ToolTipPositionTypes.Center, true, true);
        }
    }
}
