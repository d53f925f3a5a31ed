namespace LegendaryLibrary.Models.General.SkillData {
    /// <summary>
    /// Skill ids with a fixed meaning. NormalAttack is 0, the "no skill" value that skills store in
    /// SkillToBeUsed when they start, so the hero's next move is a normal attack.
    /// </summary>
    public enum FixedSkillIds {
        NormalAttack = 0
    }
}
