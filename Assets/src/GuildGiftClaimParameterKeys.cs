/// <summary>
/// Parameter keys of the claim guild gift response.
/// </summary>
public enum GuildGiftClaimParameterKeys
{
    RewardBox
}
