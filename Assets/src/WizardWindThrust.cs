/*
 * Passively shortens a skill's cooldown after its caster uses it. CalculatePassiveEffect hooks the
 * game's skill-completed event once and resets the list of skills already reduced. Each later
 * successful use by the same character type reduces that skill once until the next reset.
 */
using UnityEngine;
using System.Collections.Generic;
using LegendaryLibrary.Models.General;

/// <summary>
/// Wind thrust.
/// </summary>
public class WizardWindThrust : LegendarySkill
{
    private bool _isListening;
    List<int> usedSkillsList = new List<int>();

    /// <summary>
    /// Initializes a new instance of the <see cref="WizardWindThrust"/> class.
    /// </summary>
    public WizardWindThrust()
    {
    }

    /// <summary>
    /// Passive effects
    /// </summary>
    public override void CalculatePassiveEffect()
    {
        usedSkillsList.Clear();
        Log.Write("WizardWindThrust.cs: CalculatePassiveEffect", string.Empty);
        if (!_isListening)
        {
            LT.Game.UseSkillCompleted += UseSkillCompleted;
            _isListening = true;
        }
    }

    private void UseSkillCompleted(bool isSuccessful, CharacterData.CharacterTypes character, int skillId)
    {
        // The character type is compared, not the instance, and this skill must also have spent
        // points.
        if (!isSuccessful || character != Character.Character.CharacterType || usedSkillsList.Contains(skillId) || !Character.HeroInfos.SpentSkillPoints.ContainsKey(SkillId)) return;
        usedSkillsList.Add(skillId);
        Effect = Character.Skills[skillId].GetOriginalCooldown();
        SkillLevel = Character.HeroInfos.SpentSkillPoints[SkillId];
        // A 10 s cooldown with modifier 0.2 becomes 8 s, which is set as both the cooldown and the
        // remaining time.
        Effect *= (1 - LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillData.SkillTier)SkillLevel].EffectModifier1);
        Character.Character.CharacterSkills[skillId].CooldownTime = Effect;
        Character.Skills[skillId].RemainingCooldown = Effect;
    }
}
