/// <summary>
/// Phase of the game controller. One caller counts every phase from MapQuest on, which leaves out
/// only GameCycle, the fight itself.
/// </summary>
public enum GameModes
{
    GameCycle,
    MapQuest,
    BeforeGame,
    AfterGameEnd,
    AfterGame
}
