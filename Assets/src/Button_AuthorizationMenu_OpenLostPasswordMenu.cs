/*
 * The OnClick handler has an empty body, so pressing the button has no effect.
 */
using UnityEngine;

public class Button_AuthorizationMenu_OpenLostPasswordMenu : MonoBehaviour {

    #region Methods

    private void OnClick()
    {
    }

    #endregion
}
