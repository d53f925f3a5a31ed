/*
 * Passively raises the character's current minimum and maximum damage by the same tier-based
 * fraction. When SpentSkillPoints has no entry for this skill, SkillLevel keeps whatever value it
 * already had.
 */
using LegendaryLibrary.Models.General;
using UnityEngine;

public class WizardMaterialOvercharge : LegendarySkill
{   
    public WizardMaterialOvercharge()
    {

    }

    public override void CalculatePassiveEffect()
    {
        Log.Write("WizardMaterialOvercharge.cs: CalculatePassiveEffect", string.Empty);

        if ( Character.HeroInfos.SpentSkillPoints
            .ContainsKey(SkillId) )
            SkillLevel = (byte) Character.HeroInfos
                .SpentSkillPoints[SkillId];

        // Both bounds are multiplied by 1 + EffectModifier1. For example, a modifier of 0.2 turns
        // 10–20 damage into 12–24.
        Character.CurrentMinDamage *= 1.0f +
                                      LT
                                          .SkillInfos[SkillId]
                                          .SkillEffectsPerLevel[
                                              (SkillData.SkillTier)
                                                  SkillLevel]
                                          .EffectModifier1;
        Character.CurrentMaxDamage *= ( 1.0f +
                                        LT
                                            .SkillInfos[SkillId]
                                            .SkillEffectsPerLevel[
                                                (SkillData.SkillTier)SkillLevel]
                                            .EffectModifier1 );
    }
        
}
