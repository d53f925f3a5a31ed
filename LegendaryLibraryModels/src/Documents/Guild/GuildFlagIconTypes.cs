/*
 * Flag icon kinds as bytes 0 to 10 in written order, with T as 10.
 */
namespace LegendaryLibrary.Models.Documents.Guild {
    public enum GuildFlagIconTypes : byte {
        Anchor = 0,
        Hand,
        Wing,
        Helmet,
        Paw,
        Shield,
        Sword,
        Victory,
        War,
        Warrior,
        T
    }
}
