/*
 * Passive skill that sets the character's critical chance and critical multiplier from its level
 * modifiers, overwriting the current values.
 */
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Models.General.SkillData;
using UnityEngine;

public class PriestSanctity : LegendarySkill
{

    public override void CalculatePassiveEffect()
    {
        Log.Write("PriestSanctity.cs: CalculatePassiveEffect");

        Stat stats = Character.HeroInfos.FinalCharacterStats;

        if (Character.HeroInfos.SpentSkillPoints.ContainsKey(SkillId))
        {
            SkillLevel = Character.HeroInfos.SpentSkillPoints[SkillId];
        }

        // A modifier of 0.15 gives a chance of 15, and a second modifier of 0.5 gives a 1.5
        // multiplier.
        stats.CriticalChance = (LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillTier)SkillLevel].EffectModifier1) * 100;
        stats.CriticalMultipler = LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillTier)SkillLevel].EffectModifier2 + 1;
    }
}
