/*
 * Build environments as bytes 0 to 7. PreRelease aliases Prerelease's 3, so both spellings parse
 * to one value.
 */
namespace LegendaryLibrary.Models.General {
    //append only
    public enum ClientEnvironment : byte {
        Test = 0,
        Develop = 1,
        Publish = 2,
        Prerelease = 3,
        MasterRelease = 4,
        GooglePlayStore = 5,
        TestServer = 6,
        LiveServer = 7,
        PreRelease = Prerelease
    }
}
