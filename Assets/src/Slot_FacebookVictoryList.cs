/// <summary>
/// Plain data for one friend row: Facebook ID, display name and score, read by Slot_FacebookFriend.
/// </summary>
public class Slot_FacebookVictoryList
{
    #region Members and Variables

    public string FacebookId { get; set; }
    public string Name { get; set; }
    public int Score { get; set; }

    #endregion
}
