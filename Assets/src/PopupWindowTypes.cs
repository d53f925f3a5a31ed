/// <summary>
/// Kinds of pop-up window.
/// </summary>
public enum PopupWindowTypes
{
    Common
}
