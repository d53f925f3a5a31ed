/*
 * Restores and saves login details for the authorization menu, then starts the login. Each
 * OnEnable empties the three inputs. If online.ltd exists under Application.persistentDataPath, it
 * reads two strings from that file into the username and password fields and ticks Remember Me. On
 * click, a ticked toggle rewrites the file with the username and then the password through
 * ByteStream, and an unticked toggle deletes it. Only after that are the values handed to
 * AuthorizationMenuController.Login.
 */
using System.IO;
using LegendaryLibrary;
using UnityEngine;

public class Button_AuthorizationMenu_Login : MonoBehaviour
{
    /// <summary>
    /// Holds the username at index 0 and the password at index 1, the same order in which they are
    /// written to and read from the file.
    /// </summary>
    private string[] _rememberedParameters;

    public UIInput InputUserName;
    public UIInput InputPassword;
    public UIToggle InputRememberMe;

    private bool _Selected;

    private void OnClick()
    {
        Selected = false;
        LegendaryTeam.Instance.CommonUIController.FireGuiButtonPressed();

        var username = InputUserName.value;
        var password = InputPassword.value;

        if (InputRememberMe.value)
        {
            _rememberedParameters = new[] { username, password };
            var savingDir = Application.persistentDataPath + "/online.ltd";

            var byteStream = new ByteStream();
            byteStream.AddString(username);
            byteStream.AddString(password);

            // FileMode.Create replaces any earlier file, so only the latest pair is kept.
            var streamWriter = new FileStream(savingDir, FileMode.Create, FileAccess.ReadWrite);

            streamWriter.Write(byteStream.ToArray(), 0, byteStream.Length);
            streamWriter.Close();
        }
        else
        {
            var savingDir = Application.persistentDataPath + "/online.ltd";
            // Unticking Remember Me removes the stored pair, so the next OnEnable leaves both
            // fields empty.
            if (File.Exists(savingDir))
                File.Delete(savingDir);
        }

        LegendaryTeam.Instance.AuthorizationMenuController.Login(username, password);
    }

    private void OnEnable()
    {
        InitializeOnlineModeInputs();
    }

    private void Start()
    {   
    }

    private void InitializeOnlineModeInputs()
    {
        InputRememberMe.value = false;
        InputUserName.value = string.Empty;
        InputPassword.value = string.Empty;

        var loadDir = Application.persistentDataPath + "/online.ltd";
        if (File.Exists(loadDir))
        {
            var streamReader = new FileStream(loadDir, FileMode.Open, FileAccess.Read);
            var byteStream = new ByteStream(streamReader, false);

            // The two GetString calls run left to right, which matches the AddString order in
            // OnClick.
            _rememberedParameters = new[] { byteStream.GetString(), byteStream.GetString() };

            streamReader.Close();

            InputUserName.value = _rememberedParameters[0];
            InputPassword.value = _rememberedParameters[1];
            InputRememberMe.value = true;
        }

        //User Name localization
        InputUserName.defaultText = Loc.Log_Username;
        // Each channel is divided by 255 to bring the byte values into Color's 0 to 1 range.
        InputUserName.activeTextColor = new Color(253/(float)255,187/(float)255,18/(float)255);
        // The limits of 16 and 12 match the upper bounds the registration patterns allow for the
        // username and the password.
        InputUserName.characterLimit = 16;

        //Passwordlocalization
        InputPassword.defaultText = Loc.Login_Password;
        InputPassword.activeTextColor = new Color(253 / (float)255, 187 / (float)255, 18 / (float)255);
        InputPassword.characterLimit = 12;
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
