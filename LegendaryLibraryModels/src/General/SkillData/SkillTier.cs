namespace LegendaryLibrary.Models.General.SkillData {
    /// <summary>
    /// Values start at 1, so the default 0 is not a declared tier.
    /// </summary>
    public enum SkillTier : byte {
        One = 1,
        Two,
        Three,
        // The same three tiers by the names SkillInfo uses.
        Basic = One,
        Advanced = Two,
        Ultimate = Three,
        // The boss skills' tier: the top one, as a skill's info holds three.
        Orange = Three,
        Tier1 = One,
        Tier2 = Two,
        Tier3 = Three,
        Level2 = Two,
        Level1 = One,
        First = One,
        Second = Two,
        Third = Three
    }
}
