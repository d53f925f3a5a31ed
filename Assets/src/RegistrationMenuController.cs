/*
 * Backs the registration menu: guest registration and Facebook login start only when the terms
 * toggle is ticked, and the toggle's error marker follows its state. OnEnable resets the toggle to
 * ticked and attaches four handlers: the toggle, the terms link and the two buttons. OnDisable
 * removes the same four, so the handlers do not pile up across openings.
 */
using UnityEngine;
using Assets.Scripts.GUI;

/// <summary>
/// Registration Menu Controller
/// </summary>
public class RegistrationMenuController : MonoBehaviour
{
    #region Properties

    public GameObject ButtonContinueAsGuest;
    public GameObject ButtonConnectWithFacebook;
    public UILabel LabelTermsAndConditions;
    public UIToggle Toggle;
    public Transform ErrorTermsAndConditionsTransform;

    #endregion

    #region Methods

    /// <summary>
    /// OnEnable
    /// </summary>
    private void OnEnable()
    {
        ClearAllValues();
        EventDelegate.Add(Toggle.onChange, OnToggleChange);
        UIEventListener.Get(LabelTermsAndConditions.gameObject).onClick += OnTermsClicked;
        UIEventListener.Get(ButtonContinueAsGuest.gameObject).onClick += ContinueAsGuestButtonClicked;
        UIEventListener.Get(ButtonConnectWithFacebook.gameObject).onClick += ConnectWithFacebookButtonClicked;
    }

    private void OnDisable()
    {
        EventDelegate.Remove(Toggle.onChange, OnToggleChange);
        UIEventListener.Get(LabelTermsAndConditions.gameObject).onClick -= OnTermsClicked;
        UIEventListener.Get(ButtonContinueAsGuest.gameObject).onClick -= ContinueAsGuestButtonClicked;
        UIEventListener.Get(ButtonConnectWithFacebook.gameObject).onClick -= ConnectWithFacebookButtonClicked;
    }

    /// <summary>
    /// Invoked when user pressed on the Terms and Conditions link
    /// </summary>
    private void OnTermsClicked(GameObject go)
    {
        if (go != LabelTermsAndConditions.gameObject) return;
        Application.OpenURL("http://www.terms-site.example/termsandconditions");
    }

    /// <summary>
    /// ContinueAsGuestButton clicked
    /// </summary>
    /// <param name="go">Sender</param>
    private void ContinueAsGuestButtonClicked(GameObject go)
    {
        if (go != ButtonContinueAsGuest.gameObject) return;
        // The button sound plays even when the click is refused because the toggle is unticked.
        LegendaryTeam.Instance.CommonUIController.FireGuiButtonPressed();
        if (CheckTermsAndConditionsToogle())
            LegendaryTeam.Instance.AuthorizationMenuController.RegisterGuest();
    }

    /// <summary>
    /// ConnectWithFacebook button clicked
    /// </summary>
    /// <param name="go">Sender</param>
    private void ConnectWithFacebookButtonClicked(GameObject go)
    {
        if (go != ButtonConnectWithFacebook.gameObject) return;
        LegendaryTeam.Instance.CommonUIController.FireGuiButtonPressed();
        if (CheckTermsAndConditionsToogle())
            LegendaryTeam.Instance.AuthorizationMenuController.ConnectFacebook();
    }

    /// <summary>
    /// Shows the error marker and returns false when the toggle is off, and hides it and returns
    /// true when it is on; it both gates the buttons and refreshes the marker.
    /// </summary>
    private bool CheckTermsAndConditionsToogle()
    {
        if (Toggle.value)
        {
            ErrorTermsAndConditionsTransform.gameObject.SetActive(false);
            return true;
        }
        ErrorTermsAndConditionsTransform.gameObject.SetActive(true);
        return false;
    }

    /// <summary>
    /// On toggle change
    /// </summary>
    private void OnToggleChange()
    {
        // Re-checking here hides the error as soon as the user ticks the toggle after a refused
        // click, and shows it again on unticking.
        CheckTermsAndConditionsToogle();
        LegendaryTeam.Instance.CommonUIController.FireGuiButtonPressed();
    }

    /// <summary>
    /// Clears all the values
    /// </summary>
    private void ClearAllValues()
    {
        // Ticked by default, so the error marker starts hidden.
        Toggle.value = true;
        ErrorTermsAndConditionsTransform.gameObject.SetActive(false);
    }

    #endregion
}
