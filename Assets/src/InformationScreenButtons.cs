/// <summary>
/// The buttons of the information screen.
/// </summary>
public enum InformationScreenButtons
{
    None,
    Left,
    Right,
    Center
}
