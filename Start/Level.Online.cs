// The start's main level, online area: the log-in and registration menus, the settings' account buttons and the
// delete-account windows.
using Assets.Scripts.GUI.Window;
using UnityEngine;

public static partial class Program
{
    static partial void BuildOnline(LegendaryTeam lt)
    {
        var guestWarning = Window(WindowIdentifiers.AuthorizationMenuGuestWarning);
        Button<Button_AuthorizationMenu_OpenLoginMenu>(guestWarning);
        Button<Button_AuthorizationMenu_OpenRegistrationMenu>(guestWarning);
        var registration = Window(WindowIdentifiers.AuthorizationMenuRegisterationMenu);
        Button<Button_AuthorizationMenu_Login>(registration);
        // The form's name field is its user name input: the form's answer to every confirmation (it
        // never lets go of the event) selects it.
        var register = Button<Button_AuthorizationMenu_RegisterWithEmail>(registration);
        register.NameFieldTransform = register.InputUsername.transform;
        var menu = Part<RegistrationMenuController>(registration);
        Fill(menu, 1);
        // The Facebook buttons: on the log-in window and the registration menu, with the Facebook registration forms.
        TapArea<Button_AuthorizationMenu_ConnectWithFacebook>(menu.ButtonConnectWithFacebook.transform);
        Button<Button_AuthorizationMenu_ConnectWithFacebook>(guestWarning);
        Button<Button_AuthorizationMenu_RegisterWithFacebookButton>(registration);
        Button<Button_AuthorizationMenu_OpenRegisterWithEmail>(registration);
        Button<Button_AuthorizationMenu_OpenContinueAsGuestWindow>(registration);
        Button<Button_AuthorizationMenu_OpenLostPasswordMenu>(registration);
        Button<Button_AuthorizationMenu_RegisterWithFacebook>(registration);
        Button<Button_AuthorizationMenu_RegisterWithFacebookWithEmail>(registration);
        AddWindow(WindowIdentifiers.TermsAndConditions, Node(WindowIdentifiers.TermsAndConditions.ToString(), _level).transform);

        // The settings' account buttons: the forms that make a guest an account read their own object's input.
        var settings = lt.MainMenuController.SettingsWindow;
        Add<SettingsMenu_Button_Logout>(settings.ButtonLogOut.gameObject);
        Button<Button_Settings_ConvertToStandaloneEmail>(settings.transform).gameObject.AddComponent<UIInput>();
        Button<Button_Settings_ConvertToStandalone>(settings.transform).gameObject.AddComponent<UIInput>();
        TapArea<Button_Settings_ConnectFacebook>(settings.FacebookConnect);
        // The delete-account button's windows: a guest's delete, a Facebook user's clear progress, each with its close.
        var deleteGuest = Node(WindowIdentifiers.SettingsDeleteAccountGuest.ToString(), _level).transform;
        AddWindow(WindowIdentifiers.SettingsDeleteAccountGuest, deleteGuest);
        Button<Button_MainMenu_DeleteGuestAccount>(deleteGuest);
        Button<Button_MainMenu_CloseDeleteAccount>(deleteGuest);
        AddWindow(WindowIdentifiers.SettingsClearProgressFacebook, settings.ClearProgressFacebookWindow);
        Button<Button_MainMenu_ClearFacebookProgress>(settings.ClearProgressFacebookWindow);
        Button<Button_MainMenu_CloseDeleteAccount>(settings.ClearProgressFacebookWindow);
    }
}
