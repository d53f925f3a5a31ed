/*
 * Throws a homing shadow bolt at one target and deals a single hit of damage on arrival.
 * SkillStart builds the prefab and hides the bolt and explosion, SkillTick moves the bolt each
 * frame and applies the damage, and SkillClear tears everything down. The death handler covers
 * both the caster and the target, so either death aborts the throw.
 */
using UnityEngine;
using System.Collections;
using LegendaryLibrary.Models.General;
using Random = UnityEngine.Random;
using Quaternion = UnityEngine.Quaternion;
using Vector2 = UnityEngine.Vector2;
using Vector3 = UnityEngine.Vector3;

public class SinLordShadowBolt : LegendarySkill
{
	public AudioClip ThrowableMovementAudio;
	public AudioClip HitAudio;
	private Transform _skill;
	private Transform _target;
	private Transform _weapon;
	private Transform _effect;

	/// <summary>
	/// Skill order and actions are determined for the selected skill
	/// </summary>
	public override void SkillStart(CharacterBehaviour target)
	{
		// CanUseSkill is read only after the base call.
		base.SkillStart(target);
		if (!CanUseSkill)
			return;

		Character.SkillToBeUsed = 0;

		// Removes any leftover instance from a previous cast before a new one is spawned.
		if (_skill != null)
			Destroy(_skill.gameObject);

		SkillLevel = Character.HeroInfos.SpentSkillPoints[SkillId];
		Log.Write("SinLordShadowBolt.cs: SkillStart", string.Empty);
		Character.CurrentStatus = CharacterStatus.Skill;	
		_target = target.transform;

		Target = target;
		WillBeArrangeBoneTransform = true;
		StartCoroutine(ArrangeBone("basicWeaponMainHand", Character.ThrowingBoneTransform, 25, 130));
		_weapon = Character.ThrowingBoneTransform;

		_skill = ((GameObject)Instantiate(Resources.Load("Skills/SinLord/SinLordShadowBolt"), _weapon.position, Quaternion.identity)).transform;
		_skill.transform.parent = Character.CharacterTransform; 
		_effect = _skill.FindChild("Effect");
		// The hand effect is reparented to the throwing bone so it follows the arm. Because it no
		// longer sits under _skill, SkillClear destroys it separately.
		_effect.parent = _weapon;
		_skill.FindChild("Shadow Bomb Effect").gameObject.SetActive(false);
		_skill.FindChild("ShadowBolt").gameObject.SetActive(false);

		Character.SpineAnimation.state.SetAnimation(1, "Attack", false);
		StartCoroutine("SkillTick");
		SkillTickStarted = true;
	}

	public override IEnumerator SkillTick()
	{
		Log.Write("SinLordShadowBolt.cs: SkillTick", string.Empty);

		PlaySkillAudio();
		// The caster cannot be damaged during the wind-up. The death handler is attached before
		// the wait, so a death at this stage also aborts.
		Character.IsTakeDamageActive = false;
		LT.GameController.CharacterDead += GameController_CharacterDead;
		yield return new WaitForSeconds(LT.SkillInfos[SkillId].TimeToWaitBeforeExecution / TimeDivisionCount);
		PlaySelectedSkillAudio(ThrowableMovementAudio);
		Character.IsTakeDamageActive = true;
		_skill.FindChild("ShadowBolt").gameObject.SetActive(true); 
		var tempPos = _target.position + (Vector3.up * 0.2f);
		// The aim point is re-read from the target each step, so the bolt chases a moving target.
		// The check uses 2D distance, which ignores z.
		while (Vector2.Distance(tempPos, _skill.FindChild("ShadowBolt").position) > 0.2f)
		{
			// The step is the unit direction divided by 22 and then scaled by SpeedOfThrower,
			// repeated every 0.01 s. At speed 1 that moves about 0.045 units per step.
			var normalizedDist = (Vector2)((tempPos - _skill.FindChild("ShadowBolt").position).normalized / 22);
			tempPos = _target.position + (Vector3.up * 0.2f);
			SetRotation(tempPos, _skill.FindChild("ShadowBolt").transform);
			_skill.FindChild("ShadowBolt").position += (Vector3)normalizedDist * SpeedOfThrower;
			yield return new WaitForSeconds(0.01f);
		}
		_skill.FindChild("ShadowBolt").gameObject.SetActive(false); 
		_skill.FindChild("Shadow Bomb Effect").transform.position = new Vector3(_target.position.x, _target.position.y + 0.1f, _target.position.z);
		_skill.FindChild("Shadow Bomb Effect").gameObject.SetActive(true); 

		Effect = CalculateEffect(Character.HeroInfos.SpentSkillPoints[SkillId]);
		// If skill 21 is learned, damage is scaled by one plus its modifier, so 100 at 0.3 becomes
		// 130.
		if (Character.HeroInfos.SpentSkillPoints.ContainsKey(21))
			Effect *= (1 + LT.SkillInfos[21].SkillEffectsPerLevel[(SkillData.SkillTier)Character.HeroInfos.SpentSkillPoints[21]].EffectModifier1);

		PlaySelectedSkillAudio(HitAudio);		
		// Outside Online or higher modes, the plain AttackPower is used instead of the rolled
		// effect.
		Target.DecreaseHealth(Character, LT.Game.CurrentBattleMode >= BattleModes.Online ? Effect : Character.AttackPower, DamageTypes.Normal);
		// A one-second wait lets the explosion play before the objects are destroyed.
		yield return new WaitForSeconds(1);
		SkillClear();
	}

	private void GameController_CharacterDead(CharacterBehaviour characterBehaviour)
	{
		if (characterBehaviour != Character && characterBehaviour != Target)
			return;

		StopCoroutine("SkillTick");
		// The coroutine is stopped at a point where damage may still be switched off, so it is
		// turned back on here.
		Character.IsTakeDamageActive = true;
		SkillClear();
	}

	/// <summary>
	/// Here are the actions to clear the character
	/// </summary>
	public override void SkillClear()
	{
		Log.Write("SinLordShadowBolt.cs: SkillClear", string.Empty);
		LT.GameController.CharacterDead -= GameController_CharacterDead;
		SkillTickStarted = false;
		WillBeArrangeBoneTransform = false;

		if (_skill != null)
			Destroy(_skill.gameObject);
		if (_effect != null)
			Destroy(_effect.gameObject);

		// Returns the caster to its normal state once the objects are gone.
		StatusArrangmentAfterSkill();
	}

	/// <summary>
	/// Checked if this skills usable
	/// </summary>
	public override bool IsUsable()
	{
		Log.Write("SinLordShadowBolt.cs: IsUsable", string.Empty);
		return (Character.CurrentTarget != null);
	}

	/// <summary>
	/// Calculates skill outcomes
	/// </summary>
	public override float CalculateEffect(int level)
	{
		Log.Write("GladiatorDefender.cs: CalculateEffect", string.Empty);
		bool critical;
		// Rolls damage between the integer-cast min and max damage, using the caster's crit chance
		// and multiplier. The critical flag is ignored.
		float effect = RandomNumberGenerator.Instance.CalculateDamage((int)Character.CurrentMinDamage, (int)Character.CurrentMaxDamage, 0, out critical, (int)Character.HeroInfos.FinalCharacterStats.CriticalChance, Character.HeroInfos.FinalCharacterStats.CriticalMultipler);
		// A level modifier of 0.5 turns a roll of 80 into 120.
		effect *= 1 + LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillData.SkillTier)level].EffectModifier1;
		return effect;
	}
}
