/*
 * In Genie mode and above, the character's final critical chance and multiplier are overwritten
 * with the values for the spent skill level.
 */
using LegendaryLibrary.Models.General;

public class GladiatorCritStrike : LegendarySkill
{
    public override void CalculatePassiveEffect()
    {
        Log.Write("GladiatorCritStrike.cs: CalculatePassiveEffect", string.Empty);

        Stat stat = Character.HeroInfos.FinalCharacterStats;

        if (Character.HeroInfos.SpentSkillPoints.ContainsKey(SkillId))
            SkillLevel = Character.HeroInfos.SpentSkillPoints[SkillId];

        if (LT.Game.CurrentBattleMode >= BattleModes.Genie)
        {
            // EffectModifier1 is a fraction turned into a percentage: 0.15 becomes 15. This
            // replaces the stat rather than adding to it.
            stat.CriticalChance = LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillData.SkillTier)SkillLevel].EffectModifier1 * 100;

            stat.CriticalMultipler = LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillData.SkillTier)SkillLevel].EffectModifier2;
        }
    }
}
