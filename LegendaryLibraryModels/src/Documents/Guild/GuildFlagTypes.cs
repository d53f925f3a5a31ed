/*
 * Flag shapes as bytes where One is 0, so Ten is 9 and BLANK is 10.
 */
namespace LegendaryLibrary.Models.Documents.Guild {
    public enum GuildFlagTypes : byte {
        One = 0,
        Two,
        Three,
        Four,
        Five,
        Six,
        Seven,
        Eight,
        Nine,
        Ten,
        BLANK
    }
}
