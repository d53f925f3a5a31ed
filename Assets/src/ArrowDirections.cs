/// <summary>
/// Direction of a list arrow button. The number sets the sign of the vertical momentum given to the
/// list, so Up is 1 and Down is -1.
/// </summary>
public enum ArrowDirections
{
    Up = 1,
    Down = -1
}
