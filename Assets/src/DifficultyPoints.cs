/// <summary>
/// Difficulty levels of the AI, keys of its attack type tables.
/// </summary>
public enum DifficultyPoints
{
    Easy,
    Medium,
    Hard,
    Low,
    High
}
