/// <summary>
/// Requests sent to the gift server.
/// </summary>
public enum GiftServerRequestTypes
{
    GetDailyReceiverList,
    RequestPrivateGift,
    SendPrivateGift
}
