/*
 * Active melee skill that, after a delay, sets the target's CurrentAttackSpeed for a tier-set
 * duration and then restores it. SkillStart saves the target's AttackWaitingTime in _tempSpeed,
 * spawns the effect object facing the character's direction and starts SkillTick by name.
 * SkillTick blocks damage intake during the delay, applies the effect in online modes, hands back
 * the character's status, waits Duration and then calls SkillClear, which writes the saved value
 * back. If the caster or target dies, or the game cycle ends, the coroutine stops and clears
 * early.
 */
using System.Collections;
using LegendaryLibrary.Models.General;
using UnityEngine;

public class MonkCripplingPunch : LegendarySkill
{
    private Transform _skill;
    private float _tempSpeed;

    public override void SkillStart(CharacterBehaviour target)
    {
        base.SkillStart(target);
        if (!CanUseSkill) return;

        Character.SkillToBeUsed = 0;
        if (_skill != null)
            Destroy(_skill.gameObject);

        Log.Write("MonkCripplingPunch.cs: SkillStart");
        Character.CurrentStatus = CharacterStatus.Skill;
        SkillLevel = Character.HeroInfos.SpentSkillPoints[SkillId];
        Target = target;
        // The value is saved before anything changes it, so SkillClear can write it back into
        // CurrentAttackSpeed.
        _tempSpeed = Target.AttackWaitingTime;

        _skill = ((GameObject)Instantiate(Resources.Load("Skills/Monk/CripplingPunch"), transform.position, Quaternion.identity)).transform;
        _skill.transform.parent = Character.CharacterTransform;

        // A positive y component of the Spine object's rotation quaternion counts as facing the
        // other way; the effect is then turned 180° about y and moved back 1 unit in z.
        if (Character.SpineAnimation.transform.rotation.y > 0)
        {
            _skill.transform.Rotate(0, 180, 0);
            _skill.transform.position = new Vector3(_skill.transform.position.x, _skill.transform.position.y,
                                                    _skill.transform.position.z - 1);
        }

        Character.SpineAnimation.state.SetAnimation(1, "CripplingPuch", false);
        StartCoroutine("SkillTick");
        SkillTickStarted = true;
    }

    public override IEnumerator SkillTick()
    {
        Log.Write("MonkCripplingPunch.cs: SkillTick");

        PlaySkillAudio();
        LT.GameController.CharacterDead += GameController_CharacterDead;
        LT.GameController.GameCycleEnded += GameController_GameCycleEnded;
        // Damage intake and UsingSkill are held off only for the pre-execution delay and are
        // released before the effect lands.
        Character.IsTakeDamageActive = false;
        Character.UsingSkill = true;
        yield return new WaitForSeconds(LT.SkillInfos[SkillId].TimeToWaitBeforeExecution / TimeDivisionCount);
        Character.IsTakeDamageActive = true;
        Character.UsingSkill = false;

        // The effect is applied only in online or higher modes, and SkillClear restores the value
        // under the same condition.
        if(LT.GameController.CurrentBattleMode >= BattleModes.Online)
        {
            Effect = CalculateEffect(Character.HeroInfos.SpentSkillPoints[SkillId]);

            Target.CurrentAttackSpeed = Effect;
        }

        // The caster's status is handed back here, before the duration wait, so the caster can act
        // while the effect on the target lasts.
        StatusArrangmentAfterSkill();

        // The duration comes from the current tier and is divided by TimeDivisionCount, the same
        // as the delay.
        yield return new WaitForSeconds(LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillData.SkillTier)SkillLevel].Duration / TimeDivisionCount);

        SkillClear();
    }

	private void GameController_GameCycleEnded(bool isSuccessfull)
	{
		StopCoroutine("SkillTick");
		SkillClear();
	}

	private void GameController_CharacterDead(CharacterBehaviour characterBehaviour)
	{
		// Either the caster's or the target's death ends the effect and restores the target's
		// speed.
		if (characterBehaviour == Character || characterBehaviour == Target)
		{
			StopCoroutine("SkillTick");
			SkillClear();
		}
	}

	public override void SkillClear()
    {
        Log.Write("MonkCripplingPunch.cs: SkillClear");

		LT.GameController.CharacterDead -= GameController_CharacterDead;
		LT.GameController.GameCycleEnded -= GameController_GameCycleEnded;

        if (LT.GameController.CurrentBattleMode >= BattleModes.Online)
        {
            Target.CurrentAttackSpeed = _tempSpeed;
        }

        SkillTickStarted = false;
        Character.IsTakeDamageActive = true;
        Character.UsingSkill = false;
        if (_skill != null)
            Destroy(_skill.gameObject);
    }

    public override bool IsUsable()
    {
        Log.Write("AssassinDaggerStrike.cs: IsUsable");
        return Character.CurrentTarget != null && Character.CurrentStatus == CharacterStatus.Attacking;
    }

    public override float CalculateEffect(int level)
    {
        Log.Write("GladiatorDefender.cs: CalculateEffect");

        var normalDmg = Target.AttackWaitingTime;
        // Scales the target's AttackWaitingTime by 1 plus EffectModifier1, so 1.5 with 0.4 gives
        // 2.1; the result becomes the target's CurrentAttackSpeed.
        normalDmg *= 1 + LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillData.SkillTier)level].EffectModifier1;

        return normalDmg;
    }
}
