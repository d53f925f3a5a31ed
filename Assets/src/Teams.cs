/// <summary>
/// The two sides of a battle.
/// </summary>
public enum Teams
{
    Heroes,
    AI
}
