/*
 * Raises the character's maximum hit points by a skill-tier percentage and refills current health
 * to the new value.
 */
using UnityEngine;
using LegendaryLibrary.Models.General;

public class WizardNaturesClemency : LegendarySkill
{
    /// <summary>
    /// Initializes a new instance of the <see cref="WizardNaturesClemency"/> class.
    /// </summary>
    public WizardNaturesClemency()
	{
    }

    /// <summary>
    /// Passive effects
    /// </summary>
    public override void CalculatePassiveEffect()
    {
        Log.Write("WizardNaturesClemency.cs: CalculatePassiveEffect", string.Empty);
        var stat = Character.HeroInfos.FinalCharacterStats;
        Effect = stat.HitPoints;
        // Without spent points, the previous SkillLevel is kept.
        if (Character.HeroInfos.SpentSkillPoints.ContainsKey(SkillId))
            SkillLevel = Character.HeroInfos.SpentSkillPoints[SkillId];
        // For example, 1000 hit points with modifier 0.2 become 1200, which is written to both
        // current health and the final stats.
        Effect *= (1 + LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillData.SkillTier)SkillLevel].EffectModifier1);
        Character.CurrentHealth = Effect;
        Character.HeroInfos.FinalCharacterStats.HitPoints = Effect;
    }
}
