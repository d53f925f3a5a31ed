/*
 * League ranks in byte steps of five, from Bronze 5 to Glorious 25. Zero has no name.
 */
namespace LegendaryLibrary.Models.Documents.User {
    public enum Leagues : byte {
        Bronze = 5,
        Silver = 10,
        Gold = 15,
        Legendary = 20,
        Glorious = 25
    }
}
