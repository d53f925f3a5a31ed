/// <summary>
/// What a character on the battlefield is doing.
/// </summary>
public enum CharacterStatus
{
    Dead,
    Attacking,
    Skill,
    Standing,
    Chasing,
    Moving,
    Defending,
    Bored
}
