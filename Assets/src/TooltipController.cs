/*
 * Keeps the shared helper tooltip on the same render layer as the window being opened, by
 * listening to the window controller's open and close events.
 */
using Assets.Scripts.GUI.Window;
using UnityEngine;

public class TooltipController : MonoBehaviour
{
    /// <summary>
    /// Subscribed in Awake and again in OnEnable, unsubscribed in OnDisable, so it keeps following
    /// windows after being disabled and re-enabled.
    /// </summary>
    private void Awake()
    {
        WindowController.WindowOpening += WindowController_WindowOpening;
        WindowController.WindowClosing += WindowController_WindowClosing;
    }

    private void OnEnable()
    {
        // Removing a handler that was never added does nothing, so remove-then-add leaves exactly
        // one subscription whether or not Awake has just added it.
        WindowController.WindowOpening -= WindowController_WindowOpening;
        WindowController.WindowClosing -= WindowController_WindowClosing;
        WindowController.WindowOpening += WindowController_WindowOpening;
        WindowController.WindowClosing += WindowController_WindowClosing;
    }

    private void OnDisable()
    {
        WindowController.WindowOpening -= WindowController_WindowOpening;
        WindowController.WindowClosing -= WindowController_WindowClosing;
    }

    private void WindowController_WindowClosing(WindowData window)
    {
        // Whichever window closes, the tooltip goes back to the ChildLevel0 layer.
        LegendaryTeam.Instance.CommonUIController.HelperItemToolTip.transform.gameObject.layer =
            LayerMask.NameToLayer("ChildLevel" + 0);
    }

    private void WindowController_WindowOpening(WindowData window)
    {
        // The layer name is built from the window's child level; a window with ChildLevel 2 puts
        // the tooltip on the layer named "ChildLevel2".
        LegendaryTeam.Instance.CommonUIController.HelperItemToolTip.transform.gameObject.layer =
            LayerMask.NameToLayer("ChildLevel" + window.ChildLevel);
    }
}
