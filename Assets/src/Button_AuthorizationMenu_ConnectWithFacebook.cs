/*
 * On click, plays the shared button sound and starts a Facebook login through
 * AuthorizationMenuController.ConnectFacebook.
 */
using UnityEngine;

public class Button_AuthorizationMenu_ConnectWithFacebook : MonoBehaviour {

    #region Methods

    private void OnClick()
    {
        LegendaryTeam.Instance.CommonUIController.FireGuiButtonPressed();
        LegendaryTeam.Instance.AuthorizationMenuController.ConnectFacebook();
    }

    #endregion
}
