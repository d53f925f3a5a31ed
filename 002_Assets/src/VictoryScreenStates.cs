/// <summary>
/// States of the victory screen.
/// </summary>
public enum VictoryScreenStates
{
    HowToPlay,
    Victory,
    InventoryIsFull,
    ItemAndMaxItem,
    FirstItem,
    ItemAndMaxItemNotFirst,
    NoItem,
    TutorialState,
    EquippedItemResults,
    InTutorialItemEarned,
    InGameItemEarned
}
