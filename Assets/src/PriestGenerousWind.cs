using LegendaryLibrary.Models.General;

public class PriestGenerousWind : LegendarySkill
{
    private bool _isListening;

    /// <summary>
    /// This skill upgrades our min and max damage
    /// </summary>
    public override void CalculatePassiveEffect()
    {
        Log.Write("PriestGenerousWind.cs: CalculatePassiveEffect", string.Empty);

        //Save skill level for buff hero stats
        if (Character.HeroInfos.SpentSkillPoints.ContainsKey(SkillId))
        {
            SkillLevel = Character.HeroInfos.SpentSkillPoints[SkillId];
        }

        // The formula matches PriestDevotion; every call multiplies the current damage again.
        Character.CurrentMinDamage *= LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillData.SkillTier)SkillLevel].EffectModifier1 + 1;
        Character.CurrentMaxDamage *= LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillData.SkillTier)SkillLevel].EffectModifier1 + 1;
    }
}
