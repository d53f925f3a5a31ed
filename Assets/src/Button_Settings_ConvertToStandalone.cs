/*
 * Checks the password typed on the settings screen and, if it passes, asks the game client to
 * convert the platform login into an account. On enable, the error marker is hidden, the field and
 * its label are reset, and this object's own UIInput is selected. On click, the password is
 * checked first. If there is no game client, an online-error screen appears; otherwise the request
 * is posted.
 */
using UnityEngine;
using System.Text.RegularExpressions;
using Assets.Scripts.Utility;

public class Button_Settings_ConvertToStandalone : MonoBehaviour
{
    public UIInput InputPassword;
    public UILabel LabelPassword;
    public GameObject ErrorPassword;

    private UIInput _inputScript;
    
    public Transform nameFieldTransform;
    
    private bool _Selected;
    
    private void OnEnable()
    {
        ErrorPassword.SetActive(false);
        ClearAllValues();
        // Needs a UIInput on this same GameObject, or the next line fails.
        _inputScript = gameObject.GetComponent<UIInput>();
        _inputScript.isSelected = true;        
    }
    
    private void OnClick()
    {
        // If the password check fails here, the else-if runs it again when a client exists, so the
        // error marker is set either way.
        if (InputControl() && PhotonGameClient.Instance == null)
        {
            LegendaryTeam.Instance.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, Loc.GoOnline_Error);
        }
        else if (PhotonGameClient.Instance != null && InputControl())
        {
            PhotonGameClient.Instance.PostConvertPlatformToAccountRequest(InputPassword.value);
        }
    }

    private void ClearAllValues()
    {
        InputPassword.value = string.Empty;
        LabelPassword.text = Loc.Login_Password;
    }

    public bool InputControl()
    {
        bool retVal = true;
        // Accepts 6 to 12 letters, digits or . _ ! * ? -, starting with a letter or digit, with no
        // two of . _ ( ) [ ] - in a row. For example, "ab.cd1" passes, while "ab..cd", ".abcde"
        // and "abc" fail.
        if (Regex.IsMatch(InputPassword.value, "^(?=[A-Za-z0-9])(?!.*[._()\\[\\]-]{2})[A-Za-z0-9._!*?-]{6,12}$"))
        {
            ErrorPassword.gameObject.SetActive(false);
        }
        else
        {
            ErrorPassword.gameObject.SetActive(true);
            retVal = false;
        }
        return retVal;
    }

    /// <summary>
    /// Plain flag with no other effect inside this class.
    /// </summary>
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
