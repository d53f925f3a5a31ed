/*
 * On click, opens the AuthorizationMenuRegisterationMenu child window with no resource bars shown
 * and no completion callback, the same as the login-menu button.
 */
using UnityEngine;

public class Button_AuthorizationMenu_OpenRegistrationMenu : MonoBehaviour {

    #region Methods

    private void OnClick()
    {
        Assets.Scripts.GUI.Window.WindowController.Instance.OpenChildWindow(Assets.Scripts.GUI.Window.WindowIdentifiers.AuthorizationMenuRegisterationMenu, true, false, Assets.Scripts.GUI.Window.VisibleResourceBars.None, null);
    }

    #endregion
}
