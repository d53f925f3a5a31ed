using System;

namespace LegendaryLibrary.Models.General {
    public enum PlatformTypes : byte {
        StandAlone = 0,
        Facebook = 1,
        FacebookCanvas = 2,
        Browser = 3,
        Guest = 4,
        /// <summary>
        /// Unknown takes 255, the byte maximum, which leaves the lower values for platforms.
        /// </summary>
        Unknown = Byte.MaxValue
    }
}
