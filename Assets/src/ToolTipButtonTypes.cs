/// <summary>
/// Which main menu button a tool tip explains; the name completes the text key "MainMenu_ToolTip_".
/// </summary>
public enum ToolTipButtonTypes
{
}
