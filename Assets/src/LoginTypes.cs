/// <summary>
/// How the player signed in.
/// </summary>
public enum LoginTypes
{
    AccessToken,
    FacebookLogin,
    OfflineMode,
    UsernamePassword,
    Guest
}
