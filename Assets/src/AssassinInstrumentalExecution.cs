/// <summary>
/// Character use additional weapons. Their damage rate is increased.
/// </summary>
public class AssassinInstrumentalExecution : LegendarySkill
{
    /// <summary>
    /// Calculates passive effect of the skill.
    /// </summary>
    public override void CalculatePassiveEffect()
    {
        Log.Write("AssassinInstrumentalExecution.cs: CalculatePassiveEffect", string.Empty);

        var stat = Character.HeroInfos.FinalCharacterStats;

        if (Character.HeroInfos.SpentSkillPoints.ContainsKey(SkillId))
        {
            SkillLevel = Character.HeroInfos.SpentSkillPoints[SkillId];
        }

        // Both bounds scale by the same factor, e.g. 0.2 turns 50–70 into 60–84; repeated calls
        // compound.
        stat.MinDamage = stat.MinDamage * (1 + LT.SkillInfos[SkillId].SkillEffectsPerLevel[(LegendaryLibrary.Models.General.SkillData.SkillTier)SkillLevel].EffectModifier1);
        stat.MaxDamage = stat.MaxDamage * (1 + LT.SkillInfos[SkillId].SkillEffectsPerLevel[(LegendaryLibrary.Models.General.SkillData.SkillTier)SkillLevel].EffectModifier1);
    }
}
