/*
 * On click, starts account conversion through the shared convert-account and banners controller.
 */
using LegendaryLibrary.Models.General;
using UnityEngine;

public class Button_Settings_ConnectFacebook : MonoBehaviour
{
    #region Unity Events

    void OnClick()
    {
        LegendaryTeam.Instance.CommonUIController.ConvertAccountAndShowBannersController.ConvertOperations();
    }
    #endregion
}
