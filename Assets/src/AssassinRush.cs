/// <summary>
/// Character attacks with increased rate.
/// </summary>
public class AssassinRush : LegendarySkill
{
    /// <summary>
    /// Calculates passive effect of the skill.
    /// </summary>
    public override void CalculatePassiveEffect()
    {
        Log.Write("AssassinRush.cs: CalculatePassiveEffect", string.Empty);

        var stat = Character.HeroInfos.FinalCharacterStats;

        if (Character.HeroInfos.SpentSkillPoints.ContainsKey(SkillId))
        {
            SkillLevel = Character.HeroInfos.SpentSkillPoints[SkillId];
        }

        // Multiplies the current attack speed, e.g. 0.1 turns 1.0 into 1.1; each further call
        // compounds.
        stat.AttackSpeed = stat.AttackSpeed * (1 + LT.SkillInfos[SkillId].SkillEffectsPerLevel[(LegendaryLibrary.Models.General.SkillData.SkillTier)SkillLevel].EffectModifier1);
    }
}
