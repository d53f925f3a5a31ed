// The start's main level, online area: the log-in and registration menus and the settings' account buttons.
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
        Fill(Part<RegistrationMenuController>(registration), 1);
        var settings = lt.MainMenuController.SettingsWindow;
        Add<SettingsMenu_Button_Logout>(settings.ButtonLogOut.gameObject);
        Button<Button_Settings_ConvertToStandaloneEmail>(settings.transform);
    }
}
