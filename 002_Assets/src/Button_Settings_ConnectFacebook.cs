using LegendaryLibrary.Models.General;
using LegendaryLibrary.Photon.Operations.ClientToServer;
using LegendaryLibrary.Photon.Operations.ServerToClient;
using UnityEngine;

public class Button_Settings_ConnectFacebook : MonoBehaviour
{
    #region Unity Events

    /// <summary>
    /// Starts the account conversion flow from the settings screen.
    /// </summary>
    void OnClick()
    {
        LegendaryTeam.Instance.CommonUIController.ConvertAccountAndShowBannersController.ConvertOperations();
    }
    #endregion
}
