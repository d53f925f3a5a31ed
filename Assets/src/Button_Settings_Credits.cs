/*
 * On click, opens the Credits child window with no resource bars and no action to run after it
 * closes.
 */
using System;
using Assets.Scripts.GUI.Window;

public class Button_Settings_Credits : UnityEngine.MonoBehaviour
{
    void OnClick()
    {
        Action actionAfterClose = null;
        WindowController.Instance.OpenChildWindow(WindowIdentifiers.Credits, false, true, VisibleResourceBars.None, actionAfterClose);
    }
}
