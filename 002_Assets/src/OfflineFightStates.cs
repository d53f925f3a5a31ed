/// <summary>
/// Fight states of an offline fight.
/// </summary>
public enum OfflineFightStates
{
    OfflineEnter
}
