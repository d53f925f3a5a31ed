namespace LegendaryLibrary.Models.General.MapData {
    //append only
    public enum MapModes : byte {
        /// <summary>
        /// None is 0, so a default value means no mode. Normal through Legendary are 1-3.
        /// </summary>
        None = 0,
        Normal = 1,
        Heroic = 2,
        Legendary = 3
    }
}
