/*
 * Checks a registration form and sends it to AuthorizationMenuController.Register once the terms
 * toggle is ticked. OnEnable hides the three error markers, empties the inputs and ticks the
 * toggle. It also subscribes to the toggle, the terms label and the information screen's
 * confirmation event, and OnDisable removes the same three subscriptions, so each enable adds one
 * of each. A click runs all the field checks. If the toggle is unticked, the click opens an error
 * information screen instead of registering.
 */
using System.Text.RegularExpressions;
using UnityEngine;

public class Button_AuthorizationMenu_RegisterWithEmail : MonoBehaviour
{
    public UIInput InputEmail;
    public UIInput InputUsername;
    public UIInput InputPassword;
    public UILabel LabelEmail;
    public UILabel LabelUserName;
    public UILabel LabelPassword;
    public UILabel LabelTermsAndConditions;

    public GameObject ErrorEmail;
    public GameObject ErrorUsername;
    public GameObject ErrorPassword;

    public UIToggle Toggle;

    public Transform NameFieldTransform;

    private bool _Selected;

    private void OnEnable()
    {
        ErrorEmail.SetActive(false);
        ErrorUsername.SetActive(false);
        ErrorPassword.SetActive(false);

        ClearAllValues();

        EventDelegate.Add(Toggle.onChange, OnToggleChange);
        UIEventListener.Get(LabelTermsAndConditions.gameObject).onClick += OnTermsClicked;

        LegendaryTeam.Instance.InformationScreenController.ConfirmationAnswerSelected += InformationScreenController_ConfirmationAnswerSelected;
    }

    private void OnDisable()
    {
        EventDelegate.Remove(Toggle.onChange, OnToggleChange);
        UIEventListener.Get(LabelTermsAndConditions.gameObject).onClick -= OnTermsClicked;

        LegendaryTeam.Instance.InformationScreenController.ConfirmationAnswerSelected -= InformationScreenController_ConfirmationAnswerSelected;
    }

    private void OnClick()
    {
        // While the information screen is showing, clicks are ignored, so neither a second error
        // screen nor a register call starts behind it.
        if (LegendaryTeam.Instance.InformationScreenController.gameObject.activeInHierarchy)
        {
            return;
        }

        Selected = false;
        LegendaryTeam.Instance.CommonUIController.FireGuiButtonPressed();

        if (InputControl())
        {
            if (Toggle.value)
            {
                // The username is lower-cased before it is sent; the password and email go as
                // typed.
                LegendaryTeam.Instance.AuthorizationMenuController.Register(InputUsername.value.ToLower(), InputPassword.value, InputEmail.value);
            }
            else
            {
                // Notification Screen will open.
                LegendaryTeam.Instance.InformationScreenController.InitializeInformationScreen(
                                                                               InformationScreenTypes.Error,
                                                                               Loc.Login_Register_Please_Accept_Terms,
                                                                               0,0,
                                                                               "InformationScreen_",
                                                                               true,
                                                                               string.Empty,
                                                                               string.Empty);
            }
        }
    }

    private void OnTermsClicked(GameObject go)
    {
        // Only a click that comes from the terms label itself opens the external terms page
        // through Application.OpenURL.
        if (go != LabelTermsAndConditions.gameObject)
        {
            return;
        }

        Application.OpenURL("http://www.publisher.example/termsandconditions");
    }

    private void OnToggleChange()
    {
        LegendaryTeam.Instance.CommonUIController.FireGuiButtonPressed();
    }

    private void ClearAllValues()
    {
        InputUsername.value = string.Empty;
        InputPassword.value = string.Empty;
        InputEmail.value = string.Empty;
        // The terms toggle starts ticked on every enable.
        Toggle.value = true;

        //email localization
        LabelEmail.text = Loc.Login_Email;
        //password localization
        LabelPassword.text = Loc.Login_Password;
        //username localization
        LabelUserName.text = Loc.Log_Username;
    }


    public bool InputControl()
    {
        // All three checks run regardless of earlier failures, so after one click each error
        // marker shows the state of its own field.
        bool isEverythingOkay = true;
        // Username rule: 4 to 16 letters, digits or underscores, and the first character must not
        // be an underscore. "ab_1" passes, while "_abc" and "abc" fail.
        if (!Regex.IsMatch(InputUsername.value, @"^(?=[A-Za-z0-9])[A-Za-z0-9_]{4,16}$"))
        {
            ErrorUsername.gameObject.SetActive(true);
            isEverythingOkay = false;
        }
        else
            ErrorUsername.gameObject.SetActive(false);
        if (Regex.IsMatch(InputEmail.value, @"[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?"))
            ErrorEmail.gameObject.SetActive(false);
        else
        {
            ErrorEmail.gameObject.SetActive(true);
            isEverythingOkay = false;
        }
        // Password rule: 6 to 12 characters from letters, digits and . _ ! * ? -, starting with a
        // letter or digit, with no two of . _ ( ) [ ] - next to each other. "abc.def" passes,
        // while "abc..def", "ab__cd" and ".abcdef" fail.
        if (Regex.IsMatch(InputPassword.value, @"^(?=[A-Za-z0-9])(?!.*[._()\[\]-]{2})[A-Za-z0-9._!*?-]{6,12}$"))
            ErrorPassword.gameObject.SetActive(false);
        else
        {
            ErrorPassword.gameObject.SetActive(true);
            isEverythingOkay = false;
        }

        return isEverythingOkay;
    }

    public bool Selected
    {
        get {
            return _Selected;
        }
        set {
            _Selected = value;
        }
    }

    private void OnSelect(bool isSelected)
    {
    }

    private void OnHover(bool isHover)
    {
    }

    private void InformationScreenController_ConfirmationAnswerSelected(bool isConfirmed)
    {
        if (isConfirmed)
        {
            // Runs for every confirmed answer the information screen reports while this form is
            // enabled, not only for the terms error, and marks the UIInput on NameFieldTransform
            // as selected.
            UIInput isSelected = NameFieldTransform.gameObject.GetComponent<UIInput>();
            isSelected.isSelected = true;
        }
    }
}
