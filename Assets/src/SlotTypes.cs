/// <summary>
/// The kinds of inventory slot.
/// </summary>
public enum SlotTypes
{
    None,
    Storage,
    Store,
    Equipment,
    Paperdoll
}
