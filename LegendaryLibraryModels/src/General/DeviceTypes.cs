/*
 * Device codes in blocks, where phone and tablet sit 10 and 20 above their family base. For
 * example, IOSTablet is 100 + 20 = 120.
 */
namespace LegendaryLibrary.Models.General {
    //append only
    public enum DeviceTypes : byte {
        Android = 0,
        AndroidPhone = Android + 10,
        AndroidTablet = Android + 20,
        IOS = 100,
        IOSPhone = IOS + 10,
        IOSTablet = IOS + 20,
        Browser = 200,
        Canvas = 210,
        Phone = 220,
        Tablet = 230,
        Computer = 240
    }
}
