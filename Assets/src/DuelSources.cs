/// <summary>
/// Where a duel was started from.
/// </summary>
public enum DuelSources
{
    Activity,
    Profile,
    LeagueAI,
    LeagueOnline,
    MapFriends
}
