/// <summary>
/// Fight states of an online fight.
/// </summary>
public enum OnlineFightStates
{
    OnlineEnter
}
