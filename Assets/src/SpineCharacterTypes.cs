/// <summary>
/// Characters whose Spine export the converter window rewrites. The name is handed to
/// SpineJsonConverter.ConvertSpineJson as text, so each name is one of its cases.
/// </summary>
public enum SpineCharacterTypes
{
    Gladiator,
    Hunter,
    Assassin,
    Mortal,
    Paladin,
    Priest,
    Wizard,
    Sinlord
}
