/// <summary>
/// Direction of a swipe.
/// </summary>
public enum SwipeDirection
{
    Up,
    Right,
    Left,
    Down
}
