/*
 * Passive retaliation: when an attack on this character completes, the attacker may take damage
 * back. CalculatePassiveEffect rolls the damage value once and subscribes to cycle start. Each
 * cycle start swaps in the cycle-end and attack handlers, and each cycle end swaps them back, so
 * one set of handlers is attached at a time.
 */
using System.Collections.Generic;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Models.General.SkillData;
using UnityEngine;

public class SinLordBloodPact : LegendarySkill
{
    bool _isListening;

    public override void CalculatePassiveEffect()
    {
        Log.Write("SinLordBloodPact.cs: CalculatePassiveEffect");

        if (!_isListening)
        {
            LT.GameController.GameCycleStarted += GameController_GameCycleStarted;
            _isListening = true;
        }

        if (Character.HeroInfos.SpentSkillPoints.ContainsKey(SkillId))
        {
            SkillLevel = Character.HeroInfos.SpentSkillPoints[SkillId];
        }

        bool isCriticalHit;

        // One roll with critical chance and multiplier, reused for every retaliation until the
        // passive is recalculated.
        Effect = RandomNumberGenerator.Instance.CalculateDamage((int)Character.CurrentMinDamage, (int)Character.CurrentMaxDamage, 0, out isCriticalHit, (int)Character.HeroInfos.FinalCharacterStats.CriticalChance, Character.HeroInfos.FinalCharacterStats.CriticalMultipler);
        Effect *= LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillTier)SkillLevel].EffectModifier2;
    }

    void GameController_GameCycleStarted(bool isSuccessfull, List<CharacterBehaviour> characters)
    {
        LT.GameController.GameCycleStarted -= GameController_GameCycleStarted;

        LT.GameController.GameCycleEnded += GameController_GameCycleEnded;
        LT.GameController.AttackCompleted += GameOnAttackBegin;
    }

    void GameController_GameCycleEnded(bool isSuccessfull)
    {
        LT.GameController.GameCycleEnded -= GameController_GameCycleEnded;
        LT.GameController.GameCycleStarted += GameController_GameCycleStarted;
        LT.GameController.AttackCompleted -= GameOnAttackBegin;
    }

    void GameOnAttackBegin(CharacterBehaviour character)
    {
        // Only attacks whose target is this character count.
        if (character.CurrentTargetBehaviour != Character)
        {
            return;
        }

        // Random.value lies between 0 and 1, so modifier 0.3 retaliates on about 30% of completed
        // attacks.
        if (Random.value < LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillTier)SkillLevel].EffectModifier1)
        {
            character.DecreaseHealth(Character, Effect);
        }
    }
}
