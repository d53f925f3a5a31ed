/*
 * Checks a password and an email typed on the settings screen and, if both pass, asks the game
 * client to convert the platform login into an account that includes the email. On enable, both
 * error markers are hidden, both fields and labels are reset, and this object's own UIInput is
 * selected. On click, the inputs are checked first. If there is no game client, an online-error
 * screen appears; otherwise the password and email are posted together.
 */
using UnityEngine;
using System.Text.RegularExpressions;
using Assets.Scripts.Utility;

public class Button_Settings_ConvertToStandaloneEmail : MonoBehaviour
{
    public UIInput InputPassword;
    public UILabel LabelPassword;
    public GameObject ErrorPassword;

    public UIInput InputEmail;
    public UILabel LabelEmail;
    public GameObject ErrorEmail;

    private UIInput _inputScript;
    
    public Transform nameFieldTransform;

    private bool _Selected;

    void OnEnable()
    {
        ErrorPassword.SetActive(false);
        ErrorEmail.SetActive(false);
        ClearAllValues();
        // Needs a UIInput on this same GameObject, or the next line fails.
        _inputScript = gameObject.GetComponent<UIInput>();
        _inputScript.isSelected = true;
    }

    void OnClick()
    {
        // If the check fails here, the else-if runs it again when a client exists, so both markers
        // are refreshed either way.
        if (InputControl() && PhotonGameClient.Instance == null)
        {
            LegendaryTeam.Instance.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, Loc.GoOnline_Error);
        }
        else if (PhotonGameClient.Instance != null && InputControl())
        {
            PhotonGameClient.Instance.PostConvertPlatformToAccountRequest(InputPassword.value, InputEmail.value);
        }
    }

    private void ClearAllValues()
    {
        InputPassword.value = string.Empty;
        InputEmail.value = string.Empty;
        LabelPassword.text = Loc.Login_Password;
        LabelEmail.text = Loc.Login_Email;
    }

    public bool InputControl()
    {
        // Both checks always run, so each error marker shows the state of its own field even when
        // the other field also fails.
        bool retVal = true;
        // Same password rule as the password-only screen: 6 to 12 letters, digits or . _ ! * ? -,
        // starting with a letter or digit, with no two of . _ ( ) [ ] - in a row.
        if (Regex.IsMatch(InputPassword.value, "^(?=[A-Za-z0-9])(?!.*[._()\\[\\]-]{2})[A-Za-z0-9._!*?-]{6,12}$"))
        {
            ErrorPassword.gameObject.SetActive(false);
        }
        else
        {
            ErrorPassword.gameObject.SetActive(true);
            retVal = false;
        }

        if (Regex.IsMatch(InputEmail.value, "[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?")) 
        {
            ErrorEmail.gameObject.SetActive(false);
        }
        else
        {
            ErrorEmail.gameObject.SetActive(true);
            retVal = false;
        }
        return retVal;
    }

    public bool Selected
    {
        get
        {
            return _Selected;
        }
        set
        {
            _Selected = value;
        }
    }

    private void OnSelect(bool isSelected)
    {

    }

    private void OnHover(bool isHover)
    {

    }
}
