/// <summary>
/// Where a tool tip stands next to the object it explains.
/// </summary>
public enum ToolTipPositionTypes
{
    Center,
    Left,
    Right
}
