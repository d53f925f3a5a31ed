/*
 * Passive that adds a share of the character's final armor as extra armor through IncreaseArmor.
 */
using LegendaryLibrary.Models.General;
using UnityEngine;

public class PaladinExtraArmor : LegendarySkill
{
    private bool _isListening;

    public override void CalculatePassiveEffect()
    {
        Log.Write("PaladinExtraArmor.cs: CalculatePassiveEffect");
        var finalCharacterStatus = this.Character.HeroInfos.FinalCharacterStats;
        this.Effect = finalCharacterStatus.Armor;
        // Without spent points the level-0 entry is used. For example, armor 200 with
        // EffectModifier1 0.1 adds 20.
        int skillLevel = 0;
        if (this.Character.HeroInfos.SpentSkillPoints.ContainsKey(this.SkillId))
        {
            skillLevel = this.Character.HeroInfos.SpentSkillPoints[this.SkillId];
        }

        Effect *= LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillData.SkillTier)skillLevel].EffectModifier1;
        Character.IncreaseArmor(this.Effect);
    }

}
