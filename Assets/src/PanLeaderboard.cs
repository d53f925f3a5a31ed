/// <summary>
/// A fixed set of leaderboard identifiers: each static instance carries one id string, and the
/// protected constructor limits instances to these fields and subclasses.
/// </summary>
public class PanLeaderboard
{
    public string LeaderboardID { get; private set; }
	
    public static readonly PanLeaderboard NormalMode = new PanLeaderboard("LEADERBOARD_ID_NORMAL_MODE");
    public static readonly PanLeaderboard HeroicMode = new PanLeaderboard("LEADERBOARD_ID_HEROIC_MODE");
    public static readonly PanLeaderboard LegendaryMode = new PanLeaderboard("LEADERBOARD_ID_LEGENDARY_MODE");
    public static readonly PanLeaderboard InfiniteMode = new PanLeaderboard("LEADERBOARD_ID_INFINITE_MODE");
    public static readonly PanLeaderboard TotalScore = new PanLeaderboard("LEADERBOARD_ID_TOTAL_SCORE");

    protected PanLeaderboard(string leaderboardID)
    {
        LeaderboardID = leaderboardID;
    }

    /// <summary>
    /// PanOGSAndroidManager passes this string as the leaderboard id when it submits a score.
    /// </summary>
    public override string ToString()
    {
        return LeaderboardID;
    }
}
