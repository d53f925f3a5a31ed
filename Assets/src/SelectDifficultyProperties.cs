/// <summary>
/// The difficulty preference kept in PlayerPrefs ("selectedDifficultyId"). Logging out stores 1 so
/// the next account starts fresh, and the map then selects the First difficulty, so First is 1.
/// </summary>
public enum SelectDifficultyProperties
{
    First = 1
}
