/*
 * Shows a free-text helper tooltip next to a BoxCollider and sizes its background to the text. Any
 * main window opening, window opening or main menu left slide opening closes it at once. Text and
 * background size are set here, and then the base routine for generic backgrounds positions the
 * arrow and the panel.
 */
using Assets.Scripts.GUI.Window;
using UnityEngine;

public class Window_Common_HelperToolTip : Assets.Scripts.GUI.CommonUI.Common_ToolTip
{
    private void OnEnable()
    {
        LT.MainWindowOpening += LT_MainWindowOpening;
        WindowController.WindowOpening += HelperToolTip_WindowOpening;
        MainMenu_LeftSlideBoxController.MainMenuLeftSlideOpening += HelperToolTip_MainMenuLeftSlideOpening;
    }

    private void OnDisable()
    {
        LT.MainWindowOpening -= LT_MainWindowOpening;
        WindowController.WindowOpening -= HelperToolTip_WindowOpening;
        MainMenu_LeftSlideBoxController.MainMenuLeftSlideOpening -= HelperToolTip_MainMenuLeftSlideOpening;
    }

    /// <summary>
    /// The short form the main-menu buttons use: no offset, arrow at the bottom as their other tooltips.
    /// </summary>
    public void InitializeHelperToolTip(Transform container, BoxCollider referenceCollider, string text)
    {
        InitializeHelperToolTip(container, referenceCollider, text, Vector3.zero, ArrowPositionTypes.Bottom);
    }

    public void InitializeHelperToolTip(Transform container, BoxCollider referenceCollider, string text,
        Vector3 toolTipOffset, ArrowPositionTypes arrowPositionType,
        ToolTipPositionTypes toolTipPositionType = ToolTipPositionTypes.Center, bool showImmediately = false,
        bool useTimer = true)
    {
        // The ID is 0 because the base check ignores it; only the busy and open state counts here.
        if (CheckToolTipOpenRequirements(showImmediately, 0))
        {
            return;
        }

        CurrenToolTipType = ToolTipTypes.Helper;

        // Measures the text by letting the label grow freely from a width of 100; if it grows
        // wider than 500, the width is capped and the text wraps instead, growing in height.
        LabelDesc.width = 100;
        LabelDesc.overflowMethod = UILabel.Overflow.ResizeFreely;
        LabelDesc.text = string.Empty;
        LabelDesc.text = text;
        if (LabelDesc.width > 500)
        {
            LabelDesc.width = 500;
            LabelDesc.overflowMethod = UILabel.Overflow.ResizeHeight;
        }
        // Padding of 50 on each axis with a minimum of 150x70: an 80x20 label gives a 150x70
        // background, and a 500x120 label gives 550x170.
        Background.SetDimensions(Mathf.Max(150, LabelDesc.width + 50), Mathf.Max(LabelDesc.height + 50, 70));

        // Sets the label position and pivot first; OpenToolTipForGenericBackground replaces both
        // for the position and arrow combinations it handles.
        switch (toolTipPositionType)
        {
            case ToolTipPositionTypes.Left:
                LabelDesc.transform.localPosition = Background.transform.localPosition + Vector3.right * 30;
                Background.pivot = UIWidget.Pivot.Left;
                break;
            case ToolTipPositionTypes.Center:
                LabelDesc.transform.localPosition = Background.transform.localPosition;
                Background.pivot = UIWidget.Pivot.Center;
                break;
            case ToolTipPositionTypes.Right:
                LabelDesc.transform.localPosition = Background.transform.localPosition + Vector3.left * 30;
                Background.pivot = UIWidget.Pivot.Right;
                break;
        }

        OpenToolTipForGenericBackground(referenceCollider, toolTipOffset, arrowPositionType, toolTipPositionType,
            showImmediately, useTimer);
    }

    /// <summary>
    /// Each of the three handlers closes an open helper tooltip immediately, so it doesn't stay
    /// over a screen that is appearing.
    /// </summary>
    private void LT_MainWindowOpening(LegendaryTeamWindows currWindow)
    {
        if (IsToolTipOpened)
        {
            CloseToolTip(true);
        }
    }

    private void HelperToolTip_WindowOpening(WindowData windowData)
    {
        if (IsToolTipOpened)
        {
            CloseToolTip(true);
        }
    }

    private void HelperToolTip_MainMenuLeftSlideOpening()
    {
        if (IsToolTipOpened)
        {
            CloseToolTip(true);
        }
    }
}
