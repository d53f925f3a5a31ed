/*
 * Passive dodge. In Online or higher modes it subscribes once to cycle-start and death events. For
 * each successful cycle that includes the character, it listens to AttackBegin until that cycle
 * ends.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using LegendaryLibrary.Models.General;

/// <summary>
/// Character has chance of attacks dodging.
/// </summary>
public class AssassinDodge : LegendarySkill
{
    private bool _isListening;

    /// <summary>
    /// Calculates passive effect of the skill.
    /// </summary>
    public override void CalculatePassiveEffect()
    {
        Log.Write("AssassinDodge.cs: CalculatePassiveEffect", string.Empty);

        // The _isListening flag keeps repeated passive recalculations from adding the same
        // handlers again.
        if (!_isListening && LT.Game.CurrentBattleMode >= BattleModes.Online)
        {
            LT.GameController.GameCycleStarted += GameOnCycleStarted;
            LT.GameController.CharacterDead += GameOnCharacterDead;
            _isListening = true;
        }

        if (Character.HeroInfos.SpentSkillPoints.ContainsKey(SkillId))
        {
            SkillLevel = Character.HeroInfos.SpentSkillPoints[SkillId];
        }

        // Effect holds the dodge probability that GameOnAttackBegin compares against.
        Effect = LT.SkillInfos[SkillId].SkillEffectsPerLevel[(LegendaryLibrary.Models.General.SkillData.SkillTier)SkillLevel].EffectModifier1;
    }

    private void GameOnCycleStarted(bool isSuccessfull, List<CharacterBehaviour> characters)
    {
        if (!isSuccessfull || !characters.Contains(Character))
        {
            return;
        }

        LT.GameController.AttackBegin += GameOnAttackBegin;
        LT.GameController.GameCycleEnded += AfterGameCycleEnded;
    }

    private void AfterGameCycleEnded(bool isSuccessfull)
    {
        LT.GameController.GameCycleEnded -= AfterGameCycleEnded;
        LT.GameController.AttackBegin -= GameOnAttackBegin;
    }

    private void GameOnCharacterDead(CharacterBehaviour character)
    {
        if (character != Character)
        {
            return;
        }

        SkillClear();
    }

    /// <summary>
    /// Runs for every attack start, whichever character attacks. The multiplier is reset to 1
    /// first, so a dodge lasts only until the next attack begins. Random.value lies between 0 and
    /// 1, so an Effect of 0.2 zeroes damage about one time in five. No dodge is rolled while the
    /// character is using a skill.
    /// </summary>
    private void GameOnAttackBegin(CharacterBehaviour character)
    {
        if (Character == null)
        {
            return;
        }

        Character.TakeDamageMultipler = 1f;
        if (Character.UsingSkill)
        {
            return;
        }
        if (Random.value < Effect)
        {
            Character.TakeDamageMultipler = 0;
        }
    }
    public override void SkillClear()
    {
        LT.GameController.CharacterDead -= GameOnCharacterDead;
    }
}
