/*
 * Byte-backed list of thirty guild colours, numbered 0 to 29 in the order written, so inserting a
 * name anywhere but the end shifts every later stored value.
 */
namespace LegendaryLibrary.Models.Documents.Guild {
    public enum GuildColors : byte {
        Black,
        DarkBlue,
        DarkGreen,
        DarkBrown,
        Brown,
        DarkRed,
        DarkPurple,
        DarkPink,
        Grey,
        Blue,
        Green,
        White,
        Yellow,
        Red,
        Purple,
        Pink,
        Olive,
        Orange,
        LowOpacityBlue,
        LowOpacityGreen,
        LowOpacityOlive,
        LowOpacityOrange,
        LowOpacityRed,
        LowOpacityPurple,
        LowOpacityPink,
        Gold,
        Light,
        LightBlue,
        Mint,
        Lilac
    }
}
