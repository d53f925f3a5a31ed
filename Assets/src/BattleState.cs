/// <summary>
/// Whether a running battle is paused.
/// </summary>
public enum BattleState
{
    Paused,
    Started
}
