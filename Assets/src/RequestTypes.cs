/// <summary>
/// How an operation request is sent. The number is also the Photon channel the request goes out on (clamped to the last channel).
/// </summary>
public enum RequestTypes
{
    Weak,
    Critical,
    ChangeEvent,
    GetData,
    Default,
    Important,
    Normal,
    Unreliable,
    Loading,
    ChargedTimeSensitive,
    SecuredAlwaysConnected,
    Secured,
    Tutorial,
    Reliable
}
