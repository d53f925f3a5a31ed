/*
 * Platform codes 0 to 14 plus Unknown at Byte.MaxValue, which is 255. Null (8), None (11) and
 * Unknown are separate values, while Pc and Standalone alias PC and StandAlone.
 */
using System;

namespace LegendaryLibrary.Models.General {
    public enum PlatformTypes : byte {
        StandAlone = 0,
        Facebook = 1,
        FacebookCanvas = 2,
        Browser = 3,
        Guest = 4,
        Unknown = Byte.MaxValue,
        PC = 5,
        Tablet = 6,
        Ios = 7,
        Null = 8,
        Mobile = 9,
        Web = 10,
        None = 11,
        MobileFacebook = 12,
        OUYA = 13,
        Amazon = 14,
        Pc = PC,
        Standalone = StandAlone
    }
}
