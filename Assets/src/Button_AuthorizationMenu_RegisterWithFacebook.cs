/*
 * Validates a Facebook user name and then either registers a new account through
 * AuthorizationMenuController.RegisterWithFacebook or, when user data already exists, converts
 * that account via ConvertToFacebook. While enabled it listens to WindowClosing and reacts only
 * when the AuthorizationMenuRegisterWithFacebook window closes. In that case it may reopen the
 * victory window during the game. If no conversion was requested, it then either reopens the
 * registration menu for a user without data, or logs out of Facebook and rebuilds the avatar.
 * _isPressedToConvert links OnClick to that close handler and is reset on enable and after each
 * handled close.
 */
using UnityEngine;
using System;
using System.Text.RegularExpressions;
using Assets.Scripts.GUI;
using Assets.Scripts.GUI.Window;
using LegendaryLibrary.Models.General;

public class Button_AuthorizationMenu_RegisterWithFacebook : MonoBehaviour
{
    #region Properties

    public UIInput InputUsername;
    public GameObject ErrorUsername;

    #endregion

    #region Privates

    /// <summary>
    /// Set by OnClick when a conversion is sent, and read when the window closes to skip the
    /// handling for a close without conversion.
    /// </summary>
    private bool _isPressedToConvert = false;

    #endregion

    #region Methods

    void OnEnable()
    {
        // The handler named WindowClosed is attached to WindowClosing. It removes itself after its
        // first matching window, and OnDisable removes it again, which does nothing if it is
        // already gone.
        WindowController.WindowClosing += WindowController_WindowClosed;
        ErrorUsername.SetActive(false);
        _isPressedToConvert = false;

    }

    void OnDisable()
    {
        WindowController.WindowClosing -= WindowController_WindowClosed;
    }

    /// <summary>
    /// Invoked when user presses on the button
    /// </summary>
    private void OnClick()
    {
        if (!InputControl()) return;
        // No user data means a new account, so the username and the stored FacebookEmail go to the
        // registration flow; otherwise the existing account is converted and the flag records
        // that.
        if (LegendaryTeam.Instance.UserData == null)
        {
            LegendaryTeam.Instance.AuthorizationMenuController.RegisterWithFacebook(InputUsername.value, LegendaryTeam.Instance.FacebookEmail);
        }
        else
        {
            _isPressedToConvert = true;
            LegendaryTeam.Instance.CommonUIController.ConvertAccountAndShowBannersController.ConvertToFacebook(InputUsername.value, String.Empty);
        }

    }

    /// <summary>
    /// WindowController window closed
    /// </summary>
    /// <param name="windowdata">Closed window</param>
    private void WindowController_WindowClosed(WindowData windowdata)
    {
        // Ignores every other window.
        if (windowdata.WindowIdentifier != WindowIdentifiers.AuthorizationMenuRegisterWithFacebook) return;

        // One-shot per enable: later closes of this window are not handled until OnEnable
        // subscribes again.
        WindowController.WindowClosing -= WindowController_WindowClosed;
        // Restores the victory window when the close happens in the game window, with a logged-in
        // user past the RareMissionStarted tutorial step and no victory window already open.
        if(LegendaryTeam.Instance.CurrentWindow == LegendaryTeamWindows.Game && LegendaryTeam.Instance.UserData != null && LegendaryTeam.Instance.CurrentTutorialStep > TutorialSteps.RareMissionStarted)
        {
            if(!WindowController.Instance.IsWindowOpened(WindowIdentifiers.GameVictory))
            {
                WindowController.Instance.OpenChildWindow(WindowIdentifiers.GameVictory, true, false, VisibleResourceBars.Automatic, new Action(() =>
                {
                    // A pending sell or equip state is queued through DoAfterGivenTime(0.04f)
                    // rather than set directly, while InitializeVictoryScreen(false) runs straight
                    // away.
                    if(LegendaryTeam.Instance.GameController.IsSellOrEquippedItem)
                        LegendaryTeam.Instance.DoAfterGivenTime(0.04f, () => LegendaryTeam.Instance.GameController.VictoryScreenScript.IsSellOrEquipedItem = true);
                    LegendaryTeam.Instance.GameController.VictoryScreenScript.InitializeVictoryScreen(false);
                }));
            }
        }
        
        // Handles a close for which no conversion request was sent.
        if (!_isPressedToConvert)
        {
            if (LegendaryTeam.Instance.UserData == null)
            {
                // Without user data the registration menu is reopened after a 0.1 delay unless it
                // is already open; the open check runs now, not when the delayed call fires.
                if (!WindowController.Instance.IsWindowOpened(WindowIdentifiers.AuthorizationMenuRegisterationMenu))
                    LegendaryTeam.Instance.DoAfterGivenTime(0.1f,
                                                            () =>
                                                            WindowController.Instance.OpenChildWindow(
                                                                WindowIdentifiers.AuthorizationMenuRegisterationMenu, false, true,
                                                                VisibleResourceBars.Current, null));
            }
            else
            {
                // With user data, any Facebook session is closed and the avatar is placed again
                // from the highest-level hero, with an empty string as its first argument.
                if (LegendaryTeam.Instance.SocialControl.IsLoggedIn)
                    LegendaryTeam.Instance.SocialControl.LogOut();
                LegendaryLibrary.Models.General.CharacterData.CharacterTypes type =
                    LegendaryTeam.Instance.CommonUIController.PlayerController.FindHighestLeveledHero(false);
                LegendaryTeam.Instance.CommonUIController.AvatarController.PlaceAvatar(String.Empty,
                                                                                       LegendaryTeam.Instance.
                                                                                           MainMenuController.
                                                                                           ProfileInformationsWindow
                                                                                           .FBProfileTexture, type,
                                                                                       LegendaryTeam.Instance.
                                                                                           MainMenuController.
                                                                                           ProfileInformationsWindow
                                                                                           .CharacterProfileTexture,
                                                                                       false);
            }
        }
            // Reset on every matching close, converted or not, so the next use starts clean.
            _isPressedToConvert = false;
    }

    /// <summary>
    /// Input fields are checked 
    /// </summary>
    /// <returns>Inputs are correct</returns>
    public bool InputControl()
    {
        bool isSuccessfull = true;
        // Accepts 4 to 16 letters, digits or underscores whose first character is a letter or
        // digit; for example "ab_1" passes, "_abc" fails the lookahead and "abc" is too short. The
        // error marker is shown or hidden to match.
        if (Regex.IsMatch(InputUsername.value, @"^(?=[A-Za-z0-9])[A-Za-z0-9_]{4,16}$"))
        {
            ErrorUsername.gameObject.SetActive(false);
        }
        else
        {
            ErrorUsername.gameObject.SetActive(true);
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
