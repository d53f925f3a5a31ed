using LegendaryLibrary.Models.General;

public class PaladinGroupArmor : LegendarySkill
{
    private bool _isListening;

    /// <summary>
    /// This skill increases armor for all of our team 
    /// </summary>
    public override void CalculatePassiveEffect()
    {
        Log.Write("PaladinGroupArmor.cs: CalculatePassiveEffect", string.Empty);

        var statInfo = Character.HeroInfos.FinalCharacterStats;
        Effect = statInfo.Armor;

        //Save skill level
        if (Character.HeroInfos.SpentSkillPoints.ContainsKey(SkillId))
        {
            SkillLevel = Character.HeroInfos.SpentSkillPoints[SkillId];
        }

        // Effect is the caster's armor times the modifier; that same amount is added to every team
        // member, the caster included.
        Effect *= LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillData.SkillTier)SkillLevel].EffectModifier1;

        // The caster's own team is looped, whichever side the caster is on.
        foreach(var hero in LT.GameController.OtherTeam.Contains(Character) ? LT.GameController.OtherTeam : LT.GameController.MyTeam)
        {
            hero.IncreaseArmor(Effect);
        }
    }
}
