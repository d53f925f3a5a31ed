/// <summary>
/// Where an equipment slot of the inventory system stands.
/// </summary>
public enum EquipmentSlotPlaces
{
    UpgradeAnItem,
    Vault
}
