/*
 * An active ranged skill. SkillStart spawns a hidden arrow object at the character's throwing
 * bone, plays the attack animation and starts the SkillTick coroutine. SkillTick waits the
 * configured pre-execution delay, then shows the arrow and steers it step by step toward a point
 * just above the target until it is within 0.2 units. It then applies damage and calls SkillClear.
 * If the caster or target dies, or the game cycle ends, the coroutine is stopped and SkillClear
 * runs early; the events are subscribed in SkillTick and unsubscribed in SkillClear.
 */
using System.Collections;
using LegendaryLibrary.Models.General;
using UnityEngine;

public class HunterPiercingArrow : LegendarySkill
{
    public override void SkillStart(CharacterBehaviour target)
    {
        base.SkillStart(target);
        // base.SkillStart runs first and sets CanUseSkill, so this check has to follow it; when it
        // is false, nothing below runs and no coroutine starts.
        if (!CanUseSkill) return;

        Character.SkillToBeUsed = 0;
        // Any arrow left from an earlier cast is destroyed before a new one is created, so each
        // skill instance holds at most one arrow in _skill.
        if (_skill != null)
            Destroy(_skill.gameObject);

        Log.Write("HunterPiercingArrow.cs: SkillStart");
        SkillLevel = Character.HeroInfos.SpentSkillPoints[SkillId];

        _target = target.transform;
        Target = target;

        _weapon = Character.ThrowingBoneTransform;

        Character.CurrentStatus = CharacterStatus.Skill;

        _skill = ((GameObject)Instantiate(Resources.Load("Skills/Hunter/PiercingArrow"),
            _weapon.position, Quaternion.identity)).transform;
		// The arrow is parented to the character so it follows the character, and it stays
		// inactive until SkillTick has waited TimeToWaitBeforeExecution.
		_skill.transform.parent = Character.CharacterTransform;
		_skill.gameObject.SetActive(false);

		Character.SpineAnimation.state.SetAnimation(1, "Attack", false);
        // The coroutine is started by its string name because the event handlers stop it with
        // StopCoroutine("SkillTick"), which only matches coroutines started that way.
        StartCoroutine("SkillTick");
        SkillTickStarted = true;
    }

	private Transform _skill;
	private Transform _target, _weapon;

	public AudioClip ThrowableMovementAudio;
	public AudioClip HitAudio;

	public override IEnumerator SkillTick()
    {
        Log.Write("HunterPiercingArrow.cs: SkillTick");

        // The caster cannot take damage while the skill runs; SkillClear turns damage intake back
        // on.
        Character.IsTakeDamageActive = false;
		LT.GameController.CharacterDead += GameController_CharacterDead;
		LT.GameController.GameCycleEnded += GameController_GameCycleEnded;
		// The delay from skill data is divided by TimeDivisionCount, so 0.6 with a divisor of 2
		// waits 0.3 seconds.
		yield return new WaitForSeconds(LT.SkillInfos[SkillId].TimeToWaitBeforeExecution / TimeDivisionCount);

        _skill.gameObject.SetActive(true);
		PlaySelectedSkillAudio(ThrowableMovementAudio);

		var time = 0.001f;
		// The aim point sits 0.1 units above the target and is refreshed on every step, so the
		// arrow follows a moving target.
		var tempPos = _target.position + (Vector3.up * 0.1f);
		// Distance is measured in 2D, so z is ignored.
		while (Vector2.Distance(tempPos, _skill.position) > 0.2)
        {
            // The direction uses the aim point from before this step's refresh. It is shrunk to
            // 1/25 of a unit and then scaled by SpeedOfThrower, so a SpeedOfThrower of 2 moves the
            // arrow 0.08 units per step.
            var normalizedDist = (Vector2)((tempPos - _skill.position).normalized / 25);
			tempPos = _target.position + (Vector3.up * 0.1f);
            SetRotation(tempPos, _skill.transform);
            _skill.position += (Vector3)normalizedDist * SpeedOfThrower;
            // Each wait is 0.001 s shorter than the last (SkillTime minus 0.001, then minus 0.002,
            // and so on), so the arrow speeds up over a long flight.
            yield return new WaitForSeconds(SkillTime - time);
		    time += 0.001f;
		}
		
		PlaySelectedSkillAudio(HitAudio);
		// Only online or higher battle modes roll the tier-scaled skill damage; other modes deal
		// plain AttackPower.
		if (LT.Game.CurrentBattleMode >= BattleModes.Online)
        {
            Effect = CalculateEffect(Character.HeroInfos.SpentSkillPoints[SkillId]);
            Target.DecreaseHealth(Character, Effect, DamageTypes.Normal);
        }
        else
        {
            Target.DecreaseHealth(Character, Character.AttackPower, DamageTypes.Normal);
        }
        Character.AttackClip = CharacterDefaultAttackClip;

        SkillClear();
    }

	private void GameController_GameCycleEnded(bool isSuccessfull)
	{
		StopCoroutine("SkillTick");
		SkillClear();
	}

	private void GameController_CharacterDead(CharacterBehaviour characterBehaviour)
	{
		// The skill ends only when the caster or its own target dies; other deaths are ignored.
		if (characterBehaviour == Character || characterBehaviour == Target)
		{
			StopCoroutine("SkillTick");
			SkillClear();
		}
	}

	public override void SkillClear()
    {
        Log.Write("HunterPiercingArrow.cs: SkillClear");

        // This removes the handlers added in SkillTick. Removing a C# event handler that is not
        // subscribed has no effect, so calling this twice does not fail.
        LT.GameController.CharacterDead -= GameController_CharacterDead;
		LT.GameController.GameCycleEnded -= GameController_GameCycleEnded;

        if (Character != null)
            Character.IsTakeDamageActive = true;

        SkillTickStarted = false;
        if (_skill != null)
            Destroy(_skill.gameObject);

        StatusArrangmentAfterSkill();
    }

    public override bool IsUsable()
    {
        Log.Write("HunterPiercingArrow.cs: IsUsable");
        // The skill is usable only while the character has a current target and is in the
        // Attacking status.
        return Character.CurrentTarget != null && Character.CurrentStatus == CharacterStatus.Attacking;
    }

    public override float CalculateEffect(int level)
    {
        Log.Write("GladiatorDefender.cs: CalculateEffect");

        // Rolls a base hit from the current min and max damage, using the hero's critical chance
        // and multiplier; the out result is discarded.
        float normalDmg = RandomNumberGenerator.Instance.CalculateDamage((int) Character.CurrentMinDamage,
            (int) Character.CurrentMaxDamage, 0, out _, (int) Character.HeroInfos.FinalCharacterStats.CriticalChance,
            Character.HeroInfos.FinalCharacterStats.CriticalMultipler);

        // Scales the hit by 1 plus the tier's EffectModifier1, so 100 with a modifier of 0.5 gives
        // 150; the spent-point level is cast straight to SkillTier.
        normalDmg *= LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillData.SkillTier) level].EffectModifier1 + 1;

        return normalDmg;
    }
}
