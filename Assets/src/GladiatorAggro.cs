/*
 * Raises the owning character's aggro by a fraction chosen by how many skill points were spent on
 * this skill.
 */
using LegendaryLibrary.Models.General;

public class GladiatorAggro : LegendarySkill
{
    private float _tempAggro;
    private bool _isListening;

    public override void CalculatePassiveEffect()
    {
        Log.Write(string.Format("GladiatorCritStrike.cs: CalculatePassiveEffect"));

        int skillPointSpend = 0;

        if (Character.HeroInfos.SpentSkillPoints.ContainsKey(SkillId))
        {
            skillPointSpend = Character.HeroInfos.SpentSkillPoints[SkillId];
        }

        // Spent points, or 0 when none are recorded, are cast straight to a tier to pick that
        // level's EffectModifier1.
        Effect = LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillData.SkillTier) skillPointSpend].EffectModifier1;

        // Multiplies aggro by 1 + Effect, so 100 with 0.2 becomes 120, and every further call
        // compounds on the new value.
        Character.CurrentAggro += (Character.CurrentAggro*Effect);
    }
}
