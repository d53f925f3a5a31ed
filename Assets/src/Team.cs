/// <summary>
/// Enemy teams; the number is stored as CharacterTeam.
/// </summary>
public enum Team
{
    GangOfHoth
}
