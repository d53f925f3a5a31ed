namespace Assets.Scripts.GUI.Window
{
    /// <summary>
    /// Groups of windows for WindowController.IsWindowOpenedByType.
    /// </summary>
    public enum WindowTags
    {
        Game,
        MainMenu,
        InformationScreen,
        Settings,
        Authorization,
        ConvertAccountAndShowBanners,
        Vault,
        Armory,
        Map
    }
}
