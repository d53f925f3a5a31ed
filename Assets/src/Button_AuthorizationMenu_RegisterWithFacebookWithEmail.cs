/*
 * Validates a user name and an email, then either registers a new Facebook-linked account or, when
 * user data already exists, converts that account using both values.
 */
using UnityEngine;
using System.Text.RegularExpressions;
using Assets.Scripts.GUI;

public class Button_AuthorizationMenu_RegisterWithFacebookWithEmail : MonoBehaviour
{
    #region Properties

    public UIInput InputEmail;
    public UIInput InputUsername;
    public GameObject ErrorEmail;
    public GameObject ErrorUsername;

    #endregion

    #region Methods

    void OnEnable()
    {
        // Both error markers start hidden each time the window is enabled.
        ErrorEmail.SetActive(false);
        ErrorUsername.SetActive(false);
    }

    /// <summary>
    /// Invoked when user presses on the button
    /// </summary>
    private void OnClick()
    {
        if (!InputControl()) return;
        // Same branch as the username-only Facebook button, except that the typed email is used
        // instead of the stored Facebook email.
        if (LegendaryTeam.Instance.UserData == null)
            LegendaryTeam.Instance.AuthorizationMenuController.RegisterWithFacebook(InputUsername.value,
                                                                                    InputEmail.value);
        else
            LegendaryTeam.Instance.CommonUIController.ConvertAccountAndShowBannersController.ConvertToFacebook(
                InputUsername.value, InputEmail.value);
    }

    /// <summary>
    /// Input fields are checked 
    /// </summary>
    /// <returns>Inputs are correct</returns>
    public bool InputControl()
    {
        bool isSuccessfull = true;
        // Same username rule as the other Facebook button: 4 to 16 letters, digits or underscores,
        // starting with a letter or digit.
        if (Regex.IsMatch(InputUsername.value, @"^(?=[A-Za-z0-9])[A-Za-z0-9_]{4,16}$"))
        {
            ErrorUsername.gameObject.SetActive(false);
        }
        else
        {
            ErrorUsername.gameObject.SetActive(true);
            isSuccessfull = false;
        }
        if (Regex.IsMatch(InputEmail.value,
                          @"[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?"))
        {
            ErrorEmail.gameObject.SetActive(false);
        }
        else
        {
            ErrorEmail.gameObject.SetActive(true);
            isSuccessfull = false;
        }
       return isSuccessfull;
    }

    #region GetSet

    private bool _Selected;

    public bool Selected
    {
        get { return _Selected; }
        set { _Selected = value; }
    }

    #endregion
    #endregion
}
