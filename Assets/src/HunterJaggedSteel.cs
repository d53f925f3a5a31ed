/*
 * Passive that scales the caster's current minimum and maximum damage by one plus EffectModifier1
 * of its tier.
 */
using UnityEngine;

public class HunterJaggedSteel : LegendarySkill
{
    private bool _isListening;
    public override void CalculatePassiveEffect()
    {
        Log.Write("HunterJaggedSteel.cs: CalculatePassiveEffect");
        
        if (Character.HeroInfos.SpentSkillPoints.ContainsKey(SkillId))
            SkillLevel = Character.HeroInfos.SpentSkillPoints[SkillId];

        // With a modifier of 0.2, damage of 50 to 80 becomes 60 to 96; SkillLevel stays as it was
        // when no points are spent.
        Character.CurrentMinDamage *= LT.SkillInfos[SkillId].SkillEffectsPerLevel[(LegendaryLibrary.Models.General.SkillData.SkillTier)SkillLevel].EffectModifier1 + 1;
        Character.CurrentMaxDamage *= LT.SkillInfos[SkillId].SkillEffectsPerLevel[(LegendaryLibrary.Models.General.SkillData.SkillTier)SkillLevel].EffectModifier1 + 1;
    }

}
