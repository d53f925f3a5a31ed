/*
 * Item slot kinds as bytes 0 to 10. Every value is explicit, so reordering the lines changes no
 * stored value.
 */
namespace LegendaryLibrary.Models.General.ItemData {
    //append only
    public enum ItemTypes : byte {
        Helmet = 0,
        Chest = 1,
        Hand = 2,
        Leg = 3,
        Weapon = 4,
        Neck = 5,
        OffHandRange = 6,
        Item = 7,
        Back = 8,
        Boots = 9,
        Amulet = 10
    }
}
