/*
 * On click, only plays the shared GUI button sound; no window is opened here.
 */
using UnityEngine;

public class Button_AuthorizationMenu_OpenRegisterWithEmail : MonoBehaviour
{
    #region Methods

    private void OnClick()
    {
        LegendaryTeam.Instance.CommonUIController.FireGuiButtonPressed();
    }

    #endregion
}
