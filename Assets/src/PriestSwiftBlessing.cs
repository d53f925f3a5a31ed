/*
 * Passive skill that shortens the cooldown of each skill the character successfully uses, once per
 * skill until the passive is recalculated. CalculatePassiveEffect resets the set of
 * already-shortened skills and subscribes the handler only once.
 */
using System.Collections.Generic;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Models.General.CharacterData;
using LegendaryLibrary.Models.General.SkillData;

public class PriestSwiftBlessing : LegendarySkill
{
    bool _isListening;

    List<int> usedSkillsList = new List<int>();

    public override void CalculatePassiveEffect()
    {
        Log.Write("PriestSwiftBlessing.cs: CalculatePassiveEffect");
        usedSkillsList.Clear();

        if (!_isListening)
        {
            LT.Game.UseSkillCompleted += UseSkillCompleted;
            _isListening = true;
        }
    }

    void UseSkillCompleted(bool isSuccessful, CharacterTypes character, int skillId)
    {
        // Matches by character type, not by instance, and skips skills already shortened in this
        // round.
        if (!isSuccessful || character != Character.Character.CharacterType
            || usedSkillsList.Contains(skillId))
        {
            return;
        }

        if (!Character.HeroInfos.SpentSkillPoints.ContainsKey(SkillId))
        {
            return;
        }

        usedSkillsList.Add(skillId);

        Effect = Character.Skills[skillId].GetOriginalCooldown();
        SkillLevel = Character.HeroInfos.SpentSkillPoints[SkillId];
        // Scales the original cooldown, so a 10 s cooldown with modifier 0.2 becomes 8 s.
        Effect *= 1 - LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillTier)SkillLevel].EffectModifier1;

        Character.Character.CharacterSkills[skillId].CooldownTime = Effect;
        Character.Skills[skillId].RemainingCooldown = Effect;
    }
}
