/*
 * Checks an email address and, if it matches, asks AuthorizationMenuController to start password
 * recovery. The ErrorEmail marker is hidden on each enable, and each click's check then shows or
 * hides it.
 */
using Assets.Dranolio.PanLog;
using UnityEngine;
using System.Text.RegularExpressions;

public class Button_AuthorizationMenu_LostPassword : MonoBehaviour
{
    public UIInput InputEmail;
    public GameObject ErrorEmail;

    private bool _Selected;

    private void OnEnable()
    {
        ErrorEmail.SetActive(false);
    }

    private void OnClick()
    {
        LegendaryTeam.Instance.CommonUIController.FireGuiButtonPressed();

        if (InputControl())
            LegendaryTeam.Instance.AuthorizationMenuController.LostPassword(InputEmail.value);
    }

    private bool InputControl()
    {
        if (Regex.IsMatch(InputEmail.value, @"[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?"))
        {
            ErrorEmail.SetActive(false);
            return true;
        }
        ErrorEmail.SetActive(true);
        return false;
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
}
