/*
 * Handles the main menu guild button. When the button is inactive, a click or a hover shows a
 * helper tooltip under it instead of opening anything. When it is active, a click plays the button
 * sound and opens the guild child window. A one-shot WindowOpened handler then hides the resource
 * bars once that window reports it has opened.
 */
using Assets.Scripts.GUI.CommonUI.LegendaryButtonExtensions;
using Assets.Scripts.GUI.Window;
using LegendaryLibrary;
using UnityEngine;

/// <summary>
/// Guild Window Button class.
/// </summary>
public class Button_MainMenu_GuildButton : LegendaryScrollViewButton
{
    /// <summary>
    /// Called when [awake].
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        // This handler is added on every Awake and is never removed in this class.
        LT.Game.AuthenticationCompleted += Game_AuthenticationCompleted;
    }

    /// <summary>
    /// Called when [click].
    /// </summary>
    private void OnClick()
    {
        if (!IsActive)
        {
            // The tooltip text is chosen by DisabledFromTutorialManager: when it is true the
            // tutorial text is used, otherwise the guild text.
            LT.CommonUIController.HelperItemToolTip.InitializeHelperToolTip(transform, gameObject.GetComponent<BoxCollider>(), !DisabledFromTutorialManager ? Loc.Get("Guild_TutorialDisabledButton") : Loc.Get("Tutorial_DisabledButtonTooltip"), new Vector3(0, 0, 0), ArrowPositionTypes.Bottom);
            return;
        }

        LegendaryTeam.Instance.CommonUIController.FireGuiButtonPressed();
        // The handler is subscribed before the window opens so it cannot miss the WindowOpened
        // event that the open call raises.
        WindowController.WindowOpened += WindowController_WindowOpened;
        WindowController.Instance.OpenChildWindow(WindowIdentifiers.Guild, false, true, VisibleResourceBars.Current);

    }

    /// <summary>
    /// Called when user [hover].
    /// </summary>
    private void OnHover()
    {
        if (!IsActive)
        {
            LT.CommonUIController.HelperItemToolTip.InitializeHelperToolTip(transform, gameObject.GetComponent<BoxCollider>(), !DisabledFromTutorialManager ? Loc.Get("Guild_TutorialDisabledButton") : Loc.Get("Tutorial_DisabledButtonTooltip"), new Vector3(0, 0, 0), ArrowPositionTypes.Bottom);
        }
    }

    /// <summary>
    /// Windows the controller_ window opened.
    /// </summary>
    /// <param name="windowData">Window data.</param>
    private void WindowController_WindowOpened(WindowData windowData)
    {
        // Events for other windows are ignored and the handler stays subscribed until the guild
        // window opens.
        if (windowData.WindowIdentifier != WindowIdentifiers.Guild)
        {
            return;
        }
        WindowController.WindowOpened -= WindowController_WindowOpened;

        // The window is opened with the current bars, and they are hidden only after it reports it
        // has opened.
        WindowController.Instance.SetVisibleResourceBars(VisibleResourceBars.None);
    }

    private void Game_AuthenticationCompleted(bool isSuccess, string userID)
    {
        if (!isSuccess)
        {
            return;
        }
    }
}
