/*
 * Turns on one of two child windows based on the VersioningControlWindows value: Required
 * activates WindowRequired and Optional activates WindowOptional. Any other value changes nothing,
 * and neither window is ever deactivated here.
 */
using UnityEngine;

public class Window_Game_VersioningControl : MonoBehaviour
{
    public Transform WindowRequired;
    public Transform WindowOptional;

    public void OpenChildWindow(VersioningControlWindows versioningControlWindows)
    {
        switch (versioningControlWindows)
        {
            case VersioningControlWindows.Required:
                WindowRequired.gameObject.SetActive(true);
                break;
            case VersioningControlWindows.Optional:
                WindowOptional.gameObject.SetActive(true);
                break;
        }
    }
}
