/// <summary>
/// How many attackers the AI sends at one target.
/// </summary>
public enum AttackTypes
{
    OneCharacterToOne,
    TwoCharactersToOne,
    ThreeCharactersToOne
}
