namespace LegendaryLibrary.Models.General.CharacterData {
    //append only
    public enum CharacterTypes : byte {
        /// <summary>
        /// Values start at 1, so 0 is not a character. AI is 9.
        /// </summary>
        Gladiator = 1,
        Hunter = 2,
        Paladin = 3,
        Priest = 4,
        SinLord = 5,
        Wizard = 6,
        Monk = 7,
        Assassin = 8,
        AI = 9
    }
}
