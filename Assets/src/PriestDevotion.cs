using LegendaryLibrary.Models.General;

public class PriestDevotion : LegendarySkill
{
    private bool _isListening;

    /// <summary>
    /// This skill upgrades our min and max damage
    /// </summary>
    public override void CalculatePassiveEffect()
    {
        Log.Write("PriestDevotion.cs: CalculatePassiveEffect", string.Empty);

        //Save skill level for buff hero stats
        if (Character.HeroInfos.SpentSkillPoints.ContainsKey(SkillId))
        {
            SkillLevel = Character.HeroInfos.SpentSkillPoints[SkillId];
        }

        // Both damage bounds are multiplied by (1 + modifier); 20 to 30 damage with 0.1 becomes 22
        // to 33.
        Character.CurrentMinDamage *= LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillData.SkillTier)SkillLevel].EffectModifier1 + 1;
        Character.CurrentMaxDamage *= LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillData.SkillTier)SkillLevel].EffectModifier1 + 1;
    }
}
