using Assets.Scripts.GUI.Window;

/// <summary>
/// Information screen cancel button class.
/// </summary>
public class Button_InformationScreen_No : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Called when [click].
    /// </summary>
    private void OnClick()
    {
        // Cancel closes the dialog and lets the resource bars go back to automatic.
        WindowController.Instance.CloseChildWindow(VisibleResourceBars.Automatic);
    }
}
