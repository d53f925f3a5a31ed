/*
 * Passive skill that multiplies the hero's final AttackSpeed by 1 minus its tier's
 * EffectModifier1, so 1.0 with 0.15 becomes 0.85; SkillLevel changes only when spent points exist.
 */
using LegendaryLibrary.Models.General;

public class MonkHasteAttack : LegendarySkill
{
    public override void CalculatePassiveEffect()
    {
        Log.Write("MonkHasteAttack.cs: CalculatePassiveEffect");

        var c = Character.HeroInfos.FinalCharacterStats;
        if (Character.HeroInfos.SpentSkillPoints.ContainsKey(SkillId))
            SkillLevel = Character.HeroInfos.SpentSkillPoints[SkillId];
        c.AttackSpeed *= 1 - LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillData.SkillTier)SkillLevel].EffectModifier1;
	}
}
