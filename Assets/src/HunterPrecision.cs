/*
 * Passive skill that multiplies the hero's final critical multiplier by 1 plus its tier's
 * EffectModifier1, so 2.0 with 0.25 becomes 2.5; SkillLevel is refreshed only when spent points
 * exist.
 */
using LegendaryLibrary.Models.General;

public class HunterPrecision : LegendarySkill
{
    public override void CalculatePassiveEffect()
    {
        Log.Write("HunterPrecision.cs: CalculatePassiveEffect");

        var c = Character.HeroInfos.FinalCharacterStats;
        if (Character.HeroInfos.SpentSkillPoints.ContainsKey(SkillId))
            SkillLevel = Character.HeroInfos.SpentSkillPoints[SkillId];
        c.CriticalMultipler *= LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillData.SkillTier)SkillLevel].EffectModifier1 + 1;
    }
}
