/*
 * Runs a boss area slam. SkillStart spawns the impact effect beside the character, plays the
 * attack animation and starts the SkillTick coroutine. SkillTick locks the character, shakes the
 * screen and waits the configured delay, then damages every team member within the tier-2 radius
 * once. SkillClear lifts the lock, drops the event handlers and the effect, and hands the
 * character back to attacking or chasing. It runs at the end of the tick, or early when the game
 * cycle ends or this character dies.
 */
using UnityEngine;
using System.Collections;

public class GolemImpact : LegendarySkill
{
	Transform _skill;

	public override void SkillStart (CharacterBehaviour target)
	{
		// A previous effect instance that is still alive is destroyed, so only one exists per
		// skill.
		if (_skill != null)
			Destroy (_skill.gameObject);

		Character.SkillToBeUsed = 0;
	
		Log.Write ("GolemImpact.cs: SkillStart");
		Character.CurrentStatus = CharacterStatus.Skill;
		_skill = ((GameObject)Instantiate (Resources.Load ("Skills/Bosses/GolemBoss/Impact"), transform.position, Quaternion.identity)).transform;
		_skill.transform.parent = Character.CharacterTransform;

		// The sign of the rotation quaternion's y component picks the side: positive moves the
		// effect 0.5 units toward +x, otherwise 0.5 units toward -x.
		if (Character.SpineAnimation.transform.rotation.y > 0)
			_skill.transform.position = new Vector3 (_skill.transform.position.x + 0.5f, _skill.transform.position.y, _skill.transform.position.z);
		else
			_skill.transform.position = new Vector3 (_skill.transform.position.x - 0.5f, _skill.transform.position.y, _skill.transform.position.z);


		Character.SpineAnimation.state.SetAnimation (1, "Attack3", false);
		PlaySkillAudio();

		StartCoroutine ("SkillTick");
		SkillTickStarted = true;
	}

	public override IEnumerator SkillTick ()
	{

		Log.Write ("GolemImpact.cs: SkillTick");
		// Handlers are attached here rather than in SkillStart, and SkillClear removes them;
		// removing a newly built delegate works because delegates for the same method on the same
		// object compare equal.
		LT.GameController.CharacterDead += new System.Action<CharacterBehaviour> (Game_CharacterDead);
		LT.GameController.GameCycleEnded += GameController_GameCycleEnded;
		Character.IsTakeDamageActive = false;
		Character.CanChooseTarget = false;
		Character.UsingSkill = true;

		LT.GameController.StartCoroutine ("ShakeScreen", 1f);
		// Delay example: a TimeToWaitBeforeExecution of 2 with a TimeDivisionCount of 2 waits 1
		// second.
		yield return new WaitForSeconds (LT.SkillInfos [SkillId].TimeToWaitBeforeExecution / TimeDivisionCount);

		SkillOperations ();

		SkillClear ();
	}

	void GameController_GameCycleEnded (bool isSuccessfull)
	{
		// The coroutine is stopped first so it cannot resume later and deal damage or run
		// SkillClear a second time.
		StopCoroutine ("SkillTick");
		SkillClear ();
	}

	public override void SkillClear ()
	{
		Log.Write ("GolemImpact.cs: SkillClear");
		LT.GameController.CharacterDead -= new System.Action<CharacterBehaviour> (Game_CharacterDead);
		LT.GameController.GameCycleEnded -= GameController_GameCycleEnded;
		SkillTickStarted = false;
		Character.IsTakeDamageActive = true;
		Character.CanChooseTarget = true;
		Character.UsingSkill = false;
		LT.GameController.StopShakeScreen ();

		if (_skill != null)
			Destroy (_skill.gameObject);

		Character.SpineAnimation.skeleton.SetToSetupPose ();
		// With no current target the character falls back to AutomaticAttack; otherwise it resumes
		// chasing.
		if (Character.CurrentTargetBehaviour == null)
			Character.AutomaticAttack ();
		else
			Character.CurrentStatus = CharacterStatus.Chasing;
	}

	void Game_CharacterDead (CharacterBehaviour characterBehaviour)
	{
		if (characterBehaviour != Character)
			return;
		StopCoroutine ("SkillTick");
		SkillClear ();
	}

	public void SkillOperations ()
	{
		// One damage roll is shared by every hero hit in this pass.
		Effect = CalculateEffect (1);

		for (int k = 0; k < LT.GameController.MyTeam.Count; k++) {
			CharacterBehaviour _character = LT.GameController.MyTeam [k];
			// The tier-2 EffectModifier2 serves as the hit radius, measured from the character's x
			// and y.
			if (IsHeroInsideTheEffectiveRadius (_character.transform.position.x, _character.transform.position.y, Character.transform.position.x, Character.transform.position.y, LT.SkillInfos [SkillId].SkillEffectsPerLevel [LegendaryLibrary.Models.General.SkillData.SkillTier.Tier2].EffectModifier2)) {
				// Damage falls off inversely with distance: an effect of 70 deals 35 at 2 units;
				// within one unit the full effect is dealt.
				float _effect = Effect / Mathf.Max (1f, Vector2.Distance (_character.transform.position, Character.transform.position));
				_character.DecreaseHealth (Character, _effect, DamageTypes.Normal);
			}
		}

	}

	public override float CalculateEffect (int level)
	{
		Log.Write ("GolemImpact.cs: CalculateEffect");
		// Example: a roll of 100 with an EffectModifier1 of 2 gives 100 × 2 × 0.7 = 140 before the
		// distance falloff.
		float tempFloat = RandomNumberGenerator.Instance.ArrangedRandom (Character.CurrentMinDamage, Character.CurrentMaxDamage);
		tempFloat *= LT.SkillInfos [SkillId].SkillEffectsPerLevel [LegendaryLibrary.Models.General.SkillData.SkillTier.Tier2].EffectModifier1 * 0.7f;
		return tempFloat;
	}
}
