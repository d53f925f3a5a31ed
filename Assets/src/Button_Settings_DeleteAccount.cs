/*
 * On click, opens the delete-account window for guest accounts or the clear-progress window for
 * every other platform. This happens only when a Photon client instance exists; otherwise an
 * information screen shows the go-online error.
 */
using Assets.Scripts.GUI.Window;
using LegendaryLibrary.Models.General;
using UnityEngine;

// Category   : GUI Event
// Script Name : Button_Settings_DeleteAccount

public class Button_Settings_DeleteAccount : MonoBehaviour {

    #region Properties

    public UILabel DescLabel;

    #endregion

    #region Event & RPC Functions
    void OnClick()
    {
        // A missing client instance takes the offline error branch.
        if (PhotonGameClient.Instance != null)
        {
            WindowController.Instance.OpenChildWindow(
                LegendaryTeam.Instance.PlatformType == PlatformTypes.Guest ? WindowIdentifiers.SettingsDeleteAccountGuest : WindowIdentifiers.SettingsClearProgressFacebook, false, true, VisibleResourceBars.Current);
        }
        else
        {
            LegendaryTeam.Instance.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, Loc.GoOnline_Error, 0, 0, string.Empty);
        }
    }
    #endregion
}
