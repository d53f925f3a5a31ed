/*
 * A passive skill that lowers the damage its owner takes by an amount that depends on the skill's
 * level.
 */
using UnityEngine;
using LegendaryLibrary.Models.General;

public class SinLordScourge : LegendarySkill
{
    private bool _isListening;

    public override void CalculatePassiveEffect()
    {
        Log.Write("SinLordScourge.cs: CalculatePassiveEffect", string.Empty);
        // The level is read straight from the spent points, so the skill must be learned before
        // this runs.
        Effect = LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillData.SkillTier)Character.HeroInfos.SpentSkillPoints[SkillId]].EffectModifier1;
        // The multiplier is reduced rather than set; at 1.0 with a modifier of 0.2 it becomes 0.8.
        Character.TakeDamageMultipler -= Effect;
    }
}
