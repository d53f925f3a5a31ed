/// <summary>
/// The offline game mode. OnlineMode is the one GameMode of this build, so the offline actions of
/// GameMode have no implementation here and no OfflineMode can be made; scripts only test for it
/// (Game is OfflineMode). What an offline mode saves locally is kept by LegendaryTeam.
/// </summary>
public abstract class OfflineMode : GameMode
{
    public void SerializeUserData()
    {
        LegendaryTeam.Instance.SaveOfflineAccountData();
    }

    public void SerializeHeroes()
    {
        LegendaryTeam.Instance.SaveOfflineHeroData();
    }
}
