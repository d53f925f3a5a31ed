/*
 * Fixed set of leaderboards for the game modes and the total score. The private constructor means
 * only these five static instances exist, each passing its ID key to PanLeaderboard.
 */
using LegendaryLibrary;
using UnityEngine;

public sealed class PanExLeaderboard :PanLeaderboard
{
    public readonly static PanExLeaderboard NormalMode = new PanExLeaderboard("LEADERBOARD_ID_NORMAL_MODE");
    public readonly static PanExLeaderboard HeroicMode = new PanExLeaderboard("LEADERBOARD_ID_HEROIC_MODE");
    public readonly static PanExLeaderboard LegendaryMode = new PanExLeaderboard("LEADERBOARD_ID_LEGENDARY_MODE");
    public readonly static PanExLeaderboard InfiniteMode = new PanExLeaderboard("LEADERBOARD_ID_INFINITE_MODE");
    public readonly static PanExLeaderboard TotalScore = new PanExLeaderboard("LEADERBOARD_ID_TOTAL_SCORE");

    private PanExLeaderboard(string leaderboardID) : base(leaderboardID)
    {
    }
}
