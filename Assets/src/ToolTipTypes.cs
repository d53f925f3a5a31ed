/// <summary>
/// The kinds of tool tip.
/// </summary>
public enum ToolTipTypes
{
    Item,
    Character,
    Helper
}
