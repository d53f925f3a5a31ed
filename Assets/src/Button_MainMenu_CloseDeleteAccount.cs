/*
 * On click, calls CloseChildWindow with automatic resource bars, but only while a window tagged
 * Settings is open.
 */
using UnityEngine;
using Assets.Scripts.GUI.Window;
using LegendaryLibrary.Models.General;

public class Button_MainMenu_CloseDeleteAccount : MonoBehaviour
{
    void OnClick()
    {
        if (WindowController.Instance.IsWindowOpenedByType(WindowTags.Settings))
        {
            WindowController.Instance.CloseChildWindow(VisibleResourceBars.Automatic, null);
        }
    }
}
