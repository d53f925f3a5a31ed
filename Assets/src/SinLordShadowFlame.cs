/*
 * Hits every opposing character at once with shadow flame. SkillStart spawns one prefab instance
 * on each character of the side opposite the caster. SkillTick deals one round of damage and then
 * holds the visuals for the skill's Duration. SkillClear removes the instances by name, and it
 * runs when the timer ends, when the caster dies, or when a game cycle ends successfully.
 */
using UnityEngine;
using System.Collections;
using LegendaryLibrary.Models.General;
using Quaternion = UnityEngine.Quaternion;
using Random = System.Random;

public class SinLordShadowFlame : LegendarySkill
{
	private Transform _weapon;
	private Transform _skill;

	/// <summary>
	/// Skill order and actions are determined for the selected skill
	/// </summary>
	public override void SkillStart(CharacterBehaviour target)
	{
		// Without enemies the cast is dropped, and SkillToBeUsed is left unchanged.
		if (LT.GameController.OtherTeam.Count <= 0)
			return;

		if (_skill != null)
			Destroy(_skill.gameObject);

		Character.SkillToBeUsed = 0;
		Log.Write("SinLordShadowFlame.cs: SkillStart", string.Empty);
		SkillLevel = Character.HeroInfos.SpentSkillPoints[SkillId];
		Character.CurrentStatus = CharacterStatus.Skill;
		WillBeArrangeBoneTransform = true;
		StartCoroutine(ArrangeBone("basicWeaponMainHand", Character.ThrowingBoneTransform, -35, 130));
		_weapon = Character.ThrowingBoneTransform;
	
		// Which list counts as the enemy depends on whether the caster is in MyTeam. Each instance
		// is parented to its character, and its Effect child is hidden.
		if (LT.GameController.MyTeam.Contains(Character))
		{
			foreach (var character in LT.GameController.OtherTeam)
			{
				_skill = ((GameObject)Instantiate(Resources.Load("Skills/SinLord/SinLordShadowFlame"), character.transform.position, Quaternion.identity)).transform;
				_skill.transform.parent = character.CharacterTransform; 
				_skill.FindChild("Effect").gameObject.SetActive(false);
			}
		}
		else
		{
			foreach (var character in LT.GameController.MyTeam)
			{
				_skill = ((GameObject)Instantiate(Resources.Load("Skills/SinLord/SinLordShadowFlame"), character.transform.position, Quaternion.identity)).transform;
				_skill.transform.parent = character.CharacterTransform;
				_skill.FindChild("Effect").gameObject.SetActive(false);
			}
		}

		// _skill now refers to the last instance spawned, so only that one's Effect is moved to
		// the weapon and shown.
		_skill.FindChild("Effect").transform.position = _weapon.position;
		_skill.FindChild("Effect").gameObject.SetActive(true);
		_skill.FindChild("Effect").parent = _weapon.transform;
		Character.SpineAnimation.state.SetAnimation(1, "Attack", false);
		StartCoroutine("SkillTick");
		SkillTickStarted = true;
	}

	public override IEnumerator SkillTick()
	{
		Log.Write("SinLordShadowFlame.cs: SkillTick", string.Empty);

		PlaySkillAudio();
		// Both handlers are attached before the wait, so a successful cycle end or the caster's
		// death can cut the skill short at any point.
		LT.GameController.GameCycleEnded += GameController_GameCycleEnded;
		LT.GameController.CharacterDead += GameController_CharacterDead;
		Character.IsTakeDamageActive = false;
		yield return new WaitForSeconds(LT.SkillInfos[SkillId].TimeToWaitBeforeExecution / TimeDivisionCount);

		Effect = CalculateEffect(Character.HeroInfos.SpentSkillPoints[SkillId]);
		if (Character.HeroInfos.SpentSkillPoints.ContainsKey(21))
			Effect *= (1 + LT.SkillInfos[21].SkillEffectsPerLevel[(SkillData.SkillTier)Character.HeroInfos.SpentSkillPoints[21]].EffectModifier1);

		if (LT.Game.CurrentBattleMode >= BattleModes.Online)
			foreach (var enemy in LT.GameController.OtherTeam)
				enemy.DecreaseHealth(Character, Effect, DamageTypes.Normal);

		// After the hit, the visuals stay for Duration before cleanup.
		yield return new WaitForSeconds(LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillData.SkillTier)SkillLevel].Duration/ TimeDivisionCount);
		SkillClear();
	}

	private void GameController_CharacterDead(CharacterBehaviour characterBehaviour)
	{
		// Only the caster's death ends this skill; an enemy dying does not.
		if (characterBehaviour != Character)
			return;

		StopCoroutine("SkillTick");
		SkillClear();
	}

	void GameController_GameCycleEnded(bool isSuccessfull)
	{
		// An unsuccessful cycle end is ignored.
		if (!isSuccessfull)
			return;

		StopCoroutine("SkillTick");
		SkillClear();
	}

	/// <summary>
	/// Here are the actions to clear the character
	/// </summary>
	public override void SkillClear()
	{
		Log.Write("SinLordShadowFlame.cs: SkillClear", string.Empty);
		LT.GameController.GameCycleEnded -= GameController_GameCycleEnded;
		LT.GameController.CharacterDead -= GameController_CharacterDead;

		Character.IsTakeDamageActive = true;
		WillBeArrangeBoneTransform = false;
		SkillTickStarted = false;

		if (LT.GameController.MyTeam.Contains(Character))
		{
			foreach (var character in LT.GameController.OtherTeam)
			{
				// Instances are found by the spawned clone's name under each character, and the
				// first match per character is destroyed.
				if (character.CharacterTransform.FindChild(_skill.name) != null)
					Destroy(character.CharacterTransform.FindChild(_skill.name).gameObject);
			}	
		}
		else
		{
			foreach (var character in LT.GameController.MyTeam)
			{
				if (character.CharacterTransform.FindChild(_skill.name) != null)
					Destroy(character.CharacterTransform.FindChild(_skill.name).gameObject);
			}
		}

		StatusArrangmentAfterSkill();
	}
		
	/// <summary>
	/// Calculates skill outcomes
	/// </summary>
	public override float CalculateEffect(int level)
	{
		Log.Write("SinLordReanimation.cs: CalculateEffect", string.Empty);

		bool critical;
		float effect = RandomNumberGenerator.Instance.CalculateDamage((int)Character.CurrentMinDamage, (int)Character.CurrentMaxDamage, 0, out critical, (int)Character.HeroInfos.FinalCharacterStats.CriticalChance, Character.HeroInfos.FinalCharacterStats.CriticalMultipler);
		// Unlike the other damage skills, the roll is multiplied by the modifier itself, so a roll
		// of 100 at 0.8 gives 80.
		effect *= LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillData.SkillTier)level].EffectModifier1;

		return effect;
	}
}
