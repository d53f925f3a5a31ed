/// <summary>
/// The side a character faces when it is placed.
/// </summary>
public enum CharacterStartRotation
{
    Left,
    Right
}
