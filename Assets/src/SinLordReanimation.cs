/*
 * Brings a fallen, human-controlled ally of the caster's team back to life and keeps it going by
 * draining the caster. SkillStart picks the corpse, attaches the prefab and starts the SkillTick
 * coroutine. SkillTick revives the target through SkillOperations, then subscribes to deaths and
 * bleeds the caster once per period. SkillClear runs when the drain ends or when either character
 * dies, and it always unsubscribes and destroys both effect objects.
 */
using UnityEngine;
using System.Collections;
using LegendaryLibrary.Models.General;

public class SinLordReanimation : LegendarySkill
{
	private Transform _skill;
	private Transform _target;

	/// <summary>
	/// Scans the recently dead characters and keeps only same-team, non-AI characters whose status
	/// is Dead. Each match overwrites Target, so the last qualifying entry in the list wins.
	/// </summary>
	public override void SkillStart(CharacterBehaviour target)
	{
		foreach (var character in LT.GameController.LastDiedCharactersOnScene)
		{
			if (character.CharacterTeam != Character.CharacterTeam ||
			    character.IsAI ||
			    character.CurrentStatus != CharacterStatus.Dead) continue;

			// Priests that are MonkBehaviour, can reincarnate and have spent points in skill 87
			// are passed over.
			var mb = character as MonkBehaviour;
			if (character.Character.CharacterType == CharacterData.CharacterTypes.Priest &&
			    mb != null &&
			    mb.CanReancarnate &&
			    character.HeroInfos.SpentSkillPoints.ContainsKey((byte) 87)) continue;

			Target = character;
		}

		// With no candidate the queued skill is cancelled and nothing is spawned.
		if (Target == null)
		{
			Character.SkillToBeUsed = 0;
			return;
		}

		Character.SkillToBeUsed = 0;
		Log.Write("SinLordReanimation.cs: SkillStart", string.Empty);
		SkillLevel = Character.HeroInfos.SpentSkillPoints[SkillId];
		
		if (Target == null)
			return;

		_target = Target.transform;
		Character.CurrentStatus = CharacterStatus.Skill;

		_skill = ((GameObject) Instantiate(Resources.Load("Skills/SinLord/Reanimation"), Character.transform.position, Quaternion.identity)).transform;
		_skill.transform.parent = Character.CharacterTransform;
		// The marker starts at the corpse and is moved under the corpse's parent, so SkillClear
		// has to look it up there rather than under the skill object.
		_skill.FindChild("ReanimationTarget").position = new Vector3(_target.position.x, _target.position.y, _target.position.z);
		_skill.FindChild("ReanimationTarget").transform.parent = _target.parent.transform;

		Character.SpineAnimation.state.SetAnimation(1, "Rise", false);
		StartCoroutine("SkillTick");
		SkillTickStarted = true;
	}

	public override IEnumerator SkillTick()
	{
		// Damage is switched off only while the revival runs.
		Character.IsTakeDamageActive = false;
		SkillOperations();
		Character.IsTakeDamageActive = true;

		PlaySkillAudio();
		yield return new WaitForSeconds(LT.SkillInfos[SkillId].TimeToWaitBeforeExecution/TimeDivisionCount);

		// The death handler is attached only after the wind-up, so a death during the wait does
		// not abort the skill.
		LT.GameController.CharacterDead += GameOnCharacterDead;

		Character.CurrentStatus = CharacterStatus.Standing;

		// The tick count is Duration divided by Period; with Duration 10 and Period 2 the caster
		// is drained five times.
		for (var i = 0; i < LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillData.SkillTier)SkillLevel].Duration / LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillData.SkillTier)SkillLevel].Period; i++)
		{
			if (LT.Game.CurrentBattleMode >= BattleModes.Online)
				Character.DecreaseHealth(null, Effect, DamageTypes.Normal);

			yield return new WaitForSeconds(LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillData.SkillTier)SkillLevel].Period / TimeDivisionCount);
		}

		SkillClear();
	}

	private void GameOnCharacterDead(CharacterBehaviour character)
	{
		// The drain ends early if either the revived target or the caster dies.
		if (character != Target && character != Character)
			return;

		StopCoroutine("SkillTick");
		SkillClear();
	}

	public void SkillOperations()
	{
		// Stopping the target's fade and death-wait coroutines keeps them from hiding the body
		// again after it is revived.
		Target.StopCoroutine("ShadowFadeOutRoutine");
		Target.StopCoroutine("WaitDieAnimation");
		Target.SpineAnimation.state.SetAnimation(1, "Stand", false);
		Target.SpineAnimation.skeleton.SetToSetupPose();

		LegendaryTeamUtils.GearCharacter(Target);

		Target.Shadow.alpha = Target.ShadowAlphaMultipler;
		// The revived character is put back into the team list and the on-screen list, and its
		// collider and health bar are turned back on, so the game treats it as alive again.
		LT.GameController.MyTeam.Add(Target);
		Target.CharacterTransform.gameObject.SetActive(true);
		LT.GameController.CharactersOnScreen.Add(Target);
		Target.CharacterTransform.GetComponent<Collider>().enabled = true;
		Target.ShowHealthBar();
		Target.CurrentStatus = CharacterStatus.Standing;

		Target.MovementSpeedBeforeSlowMotion = Target.HeroInfos.FinalCharacterStats.MovementSpeed;

		if (LT.Game.CurrentBattleMode >= BattleModes.Online)
		{
			// Effect is the per-tick drain on the caster, taken from the target's max HP. The heal
			// is max HP times EffectModifier1, so 1000 HP at 0.5 restores 500.
			Effect = CalculateEffect(Character.HeroInfos.SpentSkillPoints[SkillId]);
			Target.IncreaseHealth(Target.HeroInfos.FinalCharacterStats.HitPoints * LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillData.SkillTier)SkillLevel].EffectModifier1,  DamageTypes.Normal);
		}
	}

	public override void SkillClear()
	{
		Log.Write("SinLordReanimation.cs: SkillClear", string.Empty);
		// Unsubscribing first keeps a later death from calling SkillClear again.
		LT.GameController.CharacterDead -= GameOnCharacterDead;

		SkillTickStarted = false;
	if (_target.parent.FindChild("ReanimationTarget") != null)
		Destroy(_target.parent.FindChild("ReanimationTarget").gameObject);
		if (_skill != null)
			Destroy(_skill.gameObject);
	}

	public override bool IsUsable()
	{
		Log.Write("SinLordReanimation.cs: IsUsable", string.Empty);
		return (Character.CurrentTarget != null);
	}

	public override float CalculateEffect(int level)
	{
		Log.Write("SinLordReanimation.cs: CalculateEffect", string.Empty);
		// Returns the target's max HP times EffectModifier2 for the given level; for example, 1000
		// HP at 0.05 gives 50 per tick.
		var effect = (float)Target.HeroInfos.FinalCharacterStats.HitPoints;
		effect *= LT.SkillInfos[SkillId].SkillEffectsPerLevel[(SkillData.SkillTier)level].EffectModifier2;
		return effect;
	}
}
