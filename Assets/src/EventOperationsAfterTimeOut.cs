/// <summary>
/// What the connection helper does when an awaited event does not come in time.
/// </summary>
public enum EventOperationsAfterTimeOut
{
    SendAgain,
    DisconnectUser
}
