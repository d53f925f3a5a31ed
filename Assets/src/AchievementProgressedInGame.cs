/// <summary>
/// An achievement that moved during a battle: its progress when the battle began and its order
/// in the achievement list, for the slider screen after the battle. A ProgressValue of -1 means
/// the achievement had no progress yet.
/// </summary>
public class AchievementProgressedInGame
{
    public string AchievementID { get; set; }
    public int ProgressValue { get; set; }
    public int Order { get; set; }
}
