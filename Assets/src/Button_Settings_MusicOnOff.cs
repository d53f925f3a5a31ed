/*
 * Sets the global music status to the fixed value configured in ButtonType on this instance when
 * clicked.
 */
using UnityEngine;

// Category  : GUI Event
// Script Name : Button_Settings_MusicOnOff

public class Button_Settings_MusicOnOff : MonoBehaviour {

    #region Properties

    public AudioStatus ButtonType;

    #endregion

    #region Event & RPC Functions
    void OnClick()
    {
        LegendaryTeam.Instance.MusicStatus = ButtonType;
    }
    #endregion
}
