namespace LegendaryLibrary.Models.General.MapData {
    //append only
    public enum MapModes : byte {
        /// <summary>
        /// None is 0, so a default value means no mode. Normal through Legendary are 1-3.
        /// </summary>
        None = 0,
        Normal = 1,
        Heroic = 2,
        Legendary = 3,
        Nightmare = 4,
        Hunting = 7,
        Ultimate = 8,
        Easy = 9,
        Epic = 10,
        Story = 11,
        Hidden = 12,
        Moderate = 13,
        Hardest = 15,
        Survival = 16,
        Mode1 = Normal,
        none = None,
        Legend = Legendary,
        // The map's first and last difficulties, as the map names them (its flags' layouts, its stored difficulty, its last stage).
        First = Normal,
        Hard = Legendary,
        HardMode = Hard,
        Inferno = Legendary // the top mode, past whose last stage the game is finished and the furthest mode stays
    }
}
