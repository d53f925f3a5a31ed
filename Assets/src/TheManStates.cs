/// <summary>
/// Faces of the man shown on the information screen.
/// </summary>
public enum TheManStates
{
    Confused,
    Angry,
    None,
    Normal
}
