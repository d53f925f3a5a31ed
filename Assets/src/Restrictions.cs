/// <summary>
/// Which drags an inventory slot accepts.
/// </summary>
public enum Restrictions
{
    None,
    Horizontal,
    Vertical,
    PressAndHold
}
