/// <summary>
/// States of the victory screen. An earned item's states, as the stage's end sets them, are the
/// ones that the screen's buttons handle: kept waiting for a full inventory, earned in the
/// tutorial, earned in the game.
/// </summary>
public enum VictoryScreenStates
{
    HowToPlay,
    Victory,
    InventoryIsFull,
    NoItem,
    TutorialState,
    EquippedItemResults,
    InTutorialItemEarned,
    InGameItemEarned,
    ItemAndMaxItem = InventoryIsFull,
    FirstItem = InTutorialItemEarned,
    ItemAndMaxItemNotFirst = InGameItemEarned
}
