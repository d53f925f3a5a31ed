/*
 * On click, opens the AuthorizationMenuRegisterationMenu child window with no resource bars shown
 * and no completion callback.
 */
using UnityEngine;

public class Button_AuthorizationMenu_OpenLoginMenu : MonoBehaviour {

    #region Methods

    private void OnClick()
    {
        Assets.Scripts.GUI.Window.WindowController.Instance.OpenChildWindow(Assets.Scripts.GUI.Window.WindowIdentifiers.AuthorizationMenuRegisterationMenu, true, false, Assets.Scripts.GUI.Window.VisibleResourceBars.None, null);
    }

    #endregion
}
