/*
 * Passive skill that gives each attack a chance of extra damage through AttackMultipler.
 * CalculatePassiveEffect subscribes once to GameCycleStarted and stores the tier's EffectModifier1
 * in Effect. When a successful cycle starts with this character in it, attack-begin and cycle-end
 * handlers are added. Each of this character's attacks resets the multiplier to 1, and with
 * probability EffectModifier1 adds Effect to it.
 */
using LegendaryLibrary.Models.General;
using System.Collections.Generic;
using UnityEngine;

public class MonkInvisibleFist : LegendarySkill
{
    private bool _isListening;

    public override void CalculatePassiveEffect()
    {
        Log.Write("MonkInvisibleFist.cs: CalculatePassiveEffect");
        // _isListening stops repeated calls from subscribing to GameCycleStarted more than once.
        if (!_isListening)
        {
            LT.GameController.GameCycleStarted += GameOnCycleStarted;
            _isListening = true;
        }
        if (Character.HeroInfos.SpentSkillPoints.ContainsKey(SkillId))
            SkillLevel = Character.HeroInfos.SpentSkillPoints[SkillId];
        Effect = LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillData.SkillTier)SkillLevel].EffectModifier1;
	}

	private void GameOnCycleStarted(bool isSuccessfull, List<CharacterBehaviour> characters)
	{
		if (isSuccessfull)
		{
			if (characters.Contains(Character))
			{
				LT.GameController.AttackBegin += GameOnAttackBegin;
				LT.GameController.GameCycleEnded += GameOnCycleEnded;
			}
		}
	}

	private void GameOnCycleEnded(bool isSuccessfull)
	{
		if (isSuccessfull)
		{
			// The per-cycle handlers are removed only when a cycle ends successfully.
			LT.GameController.GameCycleEnded -= GameOnCycleEnded;
			LT.GameController.AttackBegin -= GameOnAttackBegin;
		}
	}

    private void GameOnCharacterDead(CharacterBehaviour character)
    {
        if (character != Character)
            return;

        SkillClear();
    }

    private void GameOnAttackBegin(CharacterBehaviour character)
    {
        if (character != Character)
            return;

        Character.AttackMultipler = 1;
        // The same modifier serves as both the chance and the bonus: with 0.2, about one attack in
        // five gets a multiplier of 1.2.
        if (Random.value < LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillData.SkillTier)SkillLevel].EffectModifier1)
        {
            Character.AttackMultipler += Effect;
        }
        LT.GameController.CharacterDead += GameOnCharacterDead;
    }

    public override void SkillClear()
    {
        LT.GameController.CharacterDead -= GameOnCharacterDead;
    }
}
