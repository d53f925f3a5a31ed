/*
 * A passive skill that sets its owner's critical chance and critical multiplier from the learned
 * level.
 */
using UnityEngine;
using LegendaryLibrary.Models.General;

public class SinLordShadowMask : LegendarySkill
{
	public override void CalculatePassiveEffect()
	{
		Log.Write("SinLordShadowMask.cs: CalculatePassiveEffect", string.Empty);
		var stat = Character.HeroInfos.FinalCharacterStats;
		// If the skill is not learned, SkillLevel keeps its previous value.
		if (Character.HeroInfos.SpentSkillPoints.ContainsKey(SkillId))
			SkillLevel = Character.HeroInfos.SpentSkillPoints[SkillId];

		// The fractional modifier is turned into a percentage (0.15 becomes 15), and the
		// multiplier gets a base of 1 (0.5 becomes 1.5). Both stats are overwritten, not added to.
		stat.CriticalChance = LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillData.SkillTier)SkillLevel].EffectModifier1 * 100;
		stat.CriticalMultipler = LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillData.SkillTier)SkillLevel].EffectModifier2 + 1;
	}
}
