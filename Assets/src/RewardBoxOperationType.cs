/// <summary>
/// Whether the reward box opens or closes.
/// </summary>
public enum RewardBoxOperationType
{
    Open,
    Close
}
