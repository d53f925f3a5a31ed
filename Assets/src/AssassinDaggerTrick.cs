/*
 * Passive skill that sets the character's critical chance and critical multiplier from the current
 * level's skill data each time CalculatePassiveEffect runs.
 */
using UnityEngine;

/// <summary>
/// Increases critical attack rate and multiplier.
/// </summary>
public class AssassinDaggerTrick : LegendarySkill
{
    /// <summary>
    /// Calculates passive effect of the skill.
    /// </summary>
    public override void CalculatePassiveEffect()
    {
        Log.Write("AssassinDaggerTrick.cs: CalculatePassiveEffect", string.Empty);
        var stat = Character.HeroInfos.FinalCharacterStats;

        // Without spent points for this skill, SkillLevel keeps its earlier value.
        if (Character.HeroInfos.SpentSkillPoints.ContainsKey(SkillId))
        {
            SkillLevel = Character.HeroInfos.SpentSkillPoints[SkillId];
        }

        // EffectModifier1 is a fraction and is scaled to a percentage. For example, 0.15 becomes
        // 15, and EffectModifier2 0.5 gives a multiplier of 1.5.
        stat.CriticalChance = LT.SkillInfos[SkillId].SkillEffectsPerLevel[(LegendaryLibrary.Models.General.SkillData.SkillTier)SkillLevel].EffectModifier1 * 100f;
        stat.CriticalMultipler = 1 + LT.SkillInfos[SkillId].SkillEffectsPerLevel[(LegendaryLibrary.Models.General.SkillData.SkillTier)SkillLevel].EffectModifier2;
    }
}
