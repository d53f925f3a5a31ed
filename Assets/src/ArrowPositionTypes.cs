/// <summary>
/// The side of a helper tool tip that its arrow points from.
/// </summary>
public enum ArrowPositionTypes
{
    Top,
    Bottom,
    None,
    Left,
    Right
}
