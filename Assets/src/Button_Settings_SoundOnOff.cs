/*
 * Sets the global sound status to the fixed value configured in ButtonType on this instance when
 * clicked.
 */
using LegendaryLibrary.Models.General;
using UnityEngine;

// Category  : GUI Button
// Script Name : Button_Settings_SoundOnOff

public class Button_Settings_SoundOnOff : MonoBehaviour {

    #region Properties

    public AudioStatus ButtonType;

    #endregion

    #region Event & RPC Functions
    void OnClick()
    {
        LegendaryTeam.Instance.SoundStatus = ButtonType;
    }
    #endregion
}
