/// <summary>
/// Kind of a Facebook request slot; set on the slot.
/// </summary>
public enum RequestSlotType
{
}
