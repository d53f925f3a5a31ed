/// <summary>
/// The axis a VallarixSlider moves its items along.
/// </summary>
public enum Directions
{
    Vertical,
    Horizontal
}
