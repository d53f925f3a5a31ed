/// <summary>
/// State of an item of the goals list.
/// </summary>
public enum GoalsMenuItemStatus
{
    None,
    Open,
    Done,
    Closed
}
