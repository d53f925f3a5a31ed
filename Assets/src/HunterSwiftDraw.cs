/*
 * Passive skill that multiplies the hero's final AttackSpeed by 1 plus its tier's EffectModifier1,
 * so 1.0 with 0.2 becomes 1.2; SkillLevel is refreshed only when spent points exist.
 */
using LegendaryLibrary.Models.General;

public class HunterSwiftDraw : LegendarySkill
{
    public override void CalculatePassiveEffect()
    {
        Log.Write("HunterSwiftDraw.cs: CalculatePassiveEffect");

        var c = Character.HeroInfos.FinalCharacterStats;
        if (Character.HeroInfos.SpentSkillPoints.ContainsKey(SkillId))
            SkillLevel = Character.HeroInfos.SpentSkillPoints[SkillId];
        c.AttackSpeed *= 1 + LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillData.SkillTier)SkillLevel].EffectModifier1;
    }
}
