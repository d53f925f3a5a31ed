using UnityEngine;
using Assets.Scripts.GUI;

/// <summary>
/// Same behaviour as Button_AuthorizationMenu_ConnectWithFacebook.
/// </summary>
public class Button_AuthorizationMenu_RegisterWithFacebookButton : MonoBehaviour
{
    #region Methods

    /// <summary>
    /// Invoked when user presses on the button
    /// </summary>
    private void OnClick()
    {
        LegendaryTeam.Instance.CommonUIController.FireGuiButtonPressed();
        LegendaryTeam.Instance.AuthorizationMenuController.ConnectFacebook();
    }

    #endregion
}
