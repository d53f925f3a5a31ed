/*
 * Map themes as bytes 1 to 12, plus Eternal at 100. One to Five alias Desert to Forest, and zero
 * has no name.
 */
namespace LegendaryLibrary.Models.General.MapData {
    //append only
    public enum MapTypes : byte {
        Desert = 1,
        Temple = 2,
        IceWorld = 3,
        Graveyard = 4,
        Forest = 5,
        Eternal = 100,
        Lava = 6,
        Forge = 7,
        Ice = 8,
        Ruins = 9,
        One = Desert,
        Two = Temple,
        Three = IceWorld,
        Four = Graveyard,
        Five = Forest,
        Grassland = 10,
        Island = 11,
        Moon = 12
    }
}
