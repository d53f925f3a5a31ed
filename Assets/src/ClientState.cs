/// <summary>
/// Connection state of the Photon clients.
/// </summary>
public enum ClientState
{
    Connecting,
    Disconnected,
    Connected,
    Stopped
}
