/*
 * Base behaviour for the versus-screen panels. It opens the versus child window through
 * WindowController, either at once or deferred until the main window switches to Game. It closes
 * that window and turns UseFakeScreenShot back on once the close event for it arrives. Each
 * deferred handler unsubscribes itself on its first matching event.
 */
using Assets.Scripts.GUI.Window;
using System;
using UnityEngine;

public class VersusScreen : MonoBehaviour
{
    public static event Action VersusScreenAnimationFinished;

    private LegendaryTeam _lt;
    public LegendaryTeam LT
    {
        get
        {
            // Caches LegendaryTeam.Instance on first access; a null Instance is read again on the
            // next access.
            return _lt ?? (_lt = LegendaryTeam.Instance);
        }
    }

    public virtual void InitializeVersusScreen(bool isFirstScreenAnim)
    {
        // True opens the window now; false waits until Game becomes the main window.
        if (!isFirstScreenAnim)
            LT.MainWindowChanged += VersusScren_GameWindowOpened;
        else
            WindowController.Instance.OpenChildWindow(WindowIdentifiers.VersusScreen, true, false, VisibleResourceBars.Current);
    }

    protected void VersusScren_GameWindowOpened(LegendaryTeamWindows currWindow)
    {
        if (currWindow != LegendaryTeamWindows.Game)
            return;

        LT.MainWindowChanged -= VersusScren_GameWindowOpened;

        // The deferred open turns off the fake screenshot; VersusScreen_WindowClosed turns it back
        // on.
        WindowController.Instance.UseFakeScreenShot = false;
        WindowController.Instance.OpenChildWindow(WindowIdentifiers.VersusScreen, true, false, VisibleResourceBars.Current);
    }

    public void CloseVersusScreen(VisibleResourceBars visibleResourceBars = VisibleResourceBars.Automatic, Action actionToInvoke = null)
    {
        // Subscribes before closing so the closed event raised by this close is caught.
        WindowController.WindowClosed += VersusScreen_WindowClosed;
        WindowController.Instance.CloseChildWindow(WindowIdentifiers.VersusScreen, visibleResourceBars, actionToInvoke);
    }

    private void VersusScreen_WindowClosed(WindowData window)
    {
        if (window.WindowIdentifier != WindowIdentifiers.VersusScreen)
            return;

        WindowController.WindowClosed -= VersusScreen_WindowClosed;
        WindowController.Instance.UseFakeScreenShot = true;
    }

    public void FireVersusScreenAnimationFinished()
    {
        // With no subscribers the delegate is null, hence the check.
        if (VersusScreenAnimationFinished != null)
            VersusScreenAnimationFinished();
    }
}
