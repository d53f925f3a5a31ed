/// <summary>
/// The kinds of information screen.
/// </summary>
public enum InformationScreenTypes
{
    Information,
    Confirmation,
    GoldOrCrystal,
    Error,
    Loading,
    Connecting,
    Success,
    ComposeMailNotDelivered
}
