/*
 * Passive that sets the hero's critical chance and critical multiplier from its tier, assigning
 * the values rather than adding to them.
 */
using UnityEngine;

public class HunterKeenEye : LegendarySkill
{
    public override void CalculatePassiveEffect()
    {
        Log.Write("HunterKeenEye.cs: CalculatePassiveEffect");

        var stats = Character.HeroInfos.FinalCharacterStats;

        if (Character.HeroInfos.SpentSkillPoints.ContainsKey(SkillId))
            SkillLevel = Character.HeroInfos.SpentSkillPoints[SkillId];

        // A first modifier of 0.15 gives a chance of 15, and a second modifier of 0.5 gives a
        // multiplier of 1.5.
        stats.CriticalChance = LT.SkillInfos[SkillId].SkillEffectsPerLevel[(LegendaryLibrary.Models.General.SkillData.SkillTier)SkillLevel].EffectModifier1 * 100;
        stats.CriticalMultipler = LT.SkillInfos[SkillId].SkillEffectsPerLevel[(LegendaryLibrary.Models.General.SkillData.SkillTier)SkillLevel].EffectModifier2 + 1;
    }

}
