/*
 * Passive skill that multiplies the character's current min and max damage by 1 plus its tier's
 * EffectModifier1, so 10–20 with 0.3 becomes 13–26; every call multiplies the current values
 * again.
 */
using LegendaryLibrary.Models.General;

public class MonkForceBoost : LegendarySkill
{
    private bool _isListening;

    public override void CalculatePassiveEffect()
    {
        Log.Write("MonkForceBoost.cs: CalculatePassiveEffect");
        if (Character.HeroInfos.SpentSkillPoints.ContainsKey(SkillId))
            SkillLevel = Character.HeroInfos.SpentSkillPoints[SkillId];

		Effect = LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillData.SkillTier)SkillLevel].EffectModifier1 + 1;
        Character.CurrentMinDamage *= Effect;
        Character.CurrentMaxDamage *= Effect;
    }
}
