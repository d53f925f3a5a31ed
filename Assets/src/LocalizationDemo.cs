/*
 * Draws an immediate-mode GUI each frame that shows the current language, with two buttons that
 * switch PanLocManager to "tr" or "en"; the button captions come from Loc lookups.
 */
using UnityEngine;

/// <summary>
/// A simple sample to demonstrate the localization system.
/// </summary>
public class LocalizationDemo : MonoBehaviour
{
    void OnGUI()
    {
        GUI.Label(new Rect(50, 50, 500, 30), "Current Language: " + PanLocManager.Instance.CurrentLanguage);

        if (GUI.Button(new Rect(50, 90, 150, 25), Loc.Turkish))
        {
            PanLocManager.Instance.CurrentLanguage = "tr";
        }
        if (GUI.Button(new Rect(50, 120, 150, 25), Loc.Get("English")))
        {
            PanLocManager.Instance.CurrentLanguage = "en";
        }
    }
}
