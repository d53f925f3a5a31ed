/// <summary>
/// State of an item upgrade.
/// </summary>
public enum UpgradeStatus
{
    None,
    FinishedFailed,
    FinishedSuccess,
    InProgress
}
