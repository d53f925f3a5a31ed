using UnityEngine;
using Assets.Scripts.GUI;
using Assets.Scripts.GUI.Window;
using LegendaryLibrary.Models.General;

/// <summary>
/// The terms toggle starts checked each time the object is enabled; clicking only shows an error
/// when the terms are not accepted.
/// </summary>
public class Button_AuthorizationMenu_OpenContinueAsGuestWindow : MonoBehaviour
{
    #region Properties

    public UILabel LabelTermsAndConditions;
    public UIToggle Toggle;

    #endregion

    #region Methods

    /// <summary>
    /// OnEnable
    /// </summary>
    private void OnEnable()
    {
        ClearAllValues();
        // Added on every enable: the toggle's handler is not added twice, and the terms handler is
        // removed again in OnDisable.
        EventDelegate.Add(Toggle.onChange, OnToggleChange);
        UIEventListener.Get(LabelTermsAndConditions.gameObject).onClick += OnTermsClicked;
    }

    private void OnDisable()
    {
        UIEventListener.Get(LabelTermsAndConditions.gameObject).onClick -= OnTermsClicked;
    }

    /// <summary>
    /// Invoked when user press on the button
    /// </summary>
    private void OnClick()
    {
        if (!Toggle.value)
            LegendaryTeam.Instance.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Error, Loc.Login_Register_Please_Accept_Terms, 0, 0, "InformationScreen_", true, string.Empty, string.Empty, InformationScreenButtons.None);
    }

    /// <summary>
    /// Invoked when user pressed on the Terms and Conditions link
    /// </summary>
    private void OnTermsClicked(GameObject go)
    {
        // Reacts only to clicks on the terms label itself.
        if (go != LabelTermsAndConditions.gameObject) return;
        Application.OpenURL("http://www.terms-site.example/termsandconditions");
    }

    /// <summary>
    /// On toggle change
    /// </summary>
    private void OnToggleChange()
    {
        LegendaryTeam.Instance.CommonUIController.FireGuiButtonPressed();
    }

    /// <summary>
    /// Clears all the values
    /// </summary>
    private void ClearAllValues()
    {
        Toggle.value = true;
    }

    #endregion
}
