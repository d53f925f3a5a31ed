/*
 * Throws a projectile from the boss's sword bone at a randomly chosen team member and lets it fly
 * straight until it leaves the play area. SkillStart picks the target, aligns the bone and the
 * character's facing, and starts SkillTick. After the configured delay, SkillTick spawns the
 * projectile and aims it with SetRotation. It then repeats a border check, area damage and a
 * forward move once per period. The _visible flag, reset in SkillStart and cleared by AreaControl,
 * is the only thing that ends the flight normally. SkillClear then restores the character; it also
 * runs early on the game-cycle or death events.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UndeadBossSlash : LegendarySkill
{
		Transform _skill;
		Transform _target;
		Transform _sword;
		public float Speed = 8;
		Throwable _throwable;
		Color _oldColor;
		Vector3 _arrowPositionMax;
		Vector3 _arrowPositionMin;
		bool _visible = true;

		public override void SkillStart (CharacterBehaviour target)
		{
				if (_skill != null)
						Destroy (_skill.gameObject);

				// With an empty team the skill returns before changing status, so nothing starts.
				if (LT.GameController.MyTeam.Count <= 0)
						return;
				Log.Write ("UndeadBossSlash.cs: SkillStart");
				Character.CurrentStatus = CharacterStatus.Skill;

				WillBeArrangeBoneTransform = true;
				StartCoroutine (ArrangeBone ("11", Character.ThrowingBoneTransform, 0, 0));
				_sword = Character.ThrowingBoneTransform;
				// A random index into MyTeam chooses the target, independent of the character's
				// current target.
				int randomNumber = RandomNumberGenerator.Instance.ArrangedRandom (0, LT.GameController.MyTeam.Count - 1);
				_target = LT.GameController.MyTeam [randomNumber].transform;
				Target = _target.GetComponent<CharacterBehaviour> ();
				// The flag must be reset on each start, because AreaControl leaves it false after
				// the previous flight.
				_visible = true;
				Character.ArrangeCharacterRotation ((Vector2)_target.localPosition);
		 
				Character.SpineAnimation.state.SetAnimation (1, "Attack3", false);
				StartCoroutine ("SkillTick");
				SkillTickStarted = true;
		}

		public override IEnumerator SkillTick ()
		{
				Log.Write ("UndeadBossSlash.cs: SkillTick");
				LT.GameController.CharacterDead += new System.Action<CharacterBehaviour> (Game_CharacterDead);
				LT.GameController.GameCycleEnded += GameController_GameCycleEnded;
				Character.IsTakeDamageActive = false;
				Character.CanChooseTarget = false;
				Character.UsingSkill = true;
				PlaySkillAudio();
				yield return new WaitForSeconds (LT.SkillInfos [SkillId].TimeToWaitBeforeExecution / TimeDivisionCount);

				// The projectile is created only after the delay, at the sword bone's position at
				// that moment.
				_skill = ((GameObject)Instantiate (Resources.Load ("Throwables/SkeletorSkill"), _sword.position, Quaternion.identity)).transform;

				if (Character.SpineAnimation.transform.rotation.y < 1) {
						_skill.transform.Rotate (0f, 180f, 0f);
				}

				// Rotation is set once; the projectile then travels straight along its local x
				// axis and does not track the target.
				SetRotation (_target.position, _skill.transform);


				// AreaControl runs before damage, so the step in which the projectile leaves the
				// area still deals damage once before the loop stops. A hero inside the radius is
				// hit again on every step it stays there.
				while (_visible) {
						AreaControl ();

						SkillOperations ();
						// Each step moves the distance covered at Speed during one wait period.
						_skill.transform.Translate (Vector2.right * (LT.SkillInfos [SkillId].SkillEffectsPerLevel [LegendaryLibrary.Models.General.SkillData.SkillTier.Tier2].Period / TimeDivisionCount) * Speed);

						// Example: with a Period of 0.1 and a TimeDivisionCount of 1, each step
						// waits 0.1 seconds and moves 0.8 units at a Speed of 8.
						yield return new WaitForSeconds (LT.SkillInfos [SkillId].SkillEffectsPerLevel [LegendaryLibrary.Models.General.SkillData.SkillTier.Tier2].Period / TimeDivisionCount);
				}

				SkillClear ();
		}

		void GameController_GameCycleEnded (bool isSuccessfull)
		{
				StopCoroutine ("SkillTick");
				SkillClear ();
		}

		void Game_CharacterDead (CharacterBehaviour characterBehaviour)
		{
				if (characterBehaviour != Character)
						return;
				StopCoroutine ("SkillTick");
				SkillClear ();
		}

		public override void SkillClear ()
		{
				Log.Write ("UndeadBossSlash.cs: SkillClear");
				LT.GameController.CharacterDead -= new System.Action<CharacterBehaviour> (Game_CharacterDead);
				LT.GameController.GameCycleEnded -= GameController_GameCycleEnded;
				SkillTickStarted = false;
				Character.IsTakeDamageActive = true;
				Character.CanChooseTarget = true;
				WillBeArrangeBoneTransform = false;
				Character.UsingSkill = false;
				if (_skill != null) {
						Destroy (_skill.gameObject);
				}
				Character.SpineAnimation.skeleton.SetToSetupPose ();
				if (Character.CurrentTargetBehaviour == null)
						Character.AutomaticAttack ();
				else
						Character.CurrentStatus = CharacterStatus.Chasing;
		}

		/// <summary>
		/// Stops the tick and destroys the projectile without calling SkillClear, so the
		/// character's flags and handlers stay as they are.
		/// </summary>
		void Game_EvolutionStarted (CharacterBehaviour characterBehaviour)
		{
				if (characterBehaviour != Character)
						return;

				StopCoroutine ("SkillTick");
		   
				if (_skill != null) {

						Destroy (_skill.gameObject);
				}

		 
		}

		public void SkillOperations ()
		{
				Effect = CalculateEffect (1);
				for (int k = 0; k < LT.GameController.MyTeam.Count; k++) {
						CharacterBehaviour _character = LT.GameController.MyTeam [k];

						// Distance is measured from the projectile, with the tier-2
						// EffectModifier2 as the radius.
						if (IsHeroInsideTheEffectiveRadius (_character.transform.position.x, _character.transform.position.y, _skill.transform.position.x, _skill.transform.position.y, LT.SkillInfos [SkillId].SkillEffectsPerLevel [LegendaryLibrary.Models.General.SkillData.SkillTier.Tier2].EffectModifier2)) {
								_character.DecreaseHealth (Character, Effect, DamageTypes.Normal);
						}
				}
		}

		public override float CalculateEffect (int level)
		{
				Log.Write ("UndeadBossSlash.cs: CalculateEffect");
				float tempFloat = RandomNumberGenerator.Instance.ArrangedRandom (Character.CurrentMinDamage, Character.CurrentMaxDamage);

				// Damage is the roll × EffectModifier1, for example 40 × 1.5 = 60, rolled fresh on
				// each step.
				tempFloat *= LT.SkillInfos [SkillId].SkillEffectsPerLevel [LegendaryLibrary.Models.General.SkillData.SkillTier.Tier2].EffectModifier1;
   
				return tempFloat;
		}

		public void AreaControl ()
		{
				// The left and bottom borders are exact, while the right and top allow 0.2 units
				// of overshoot before the flight ends.
				if (LT.GameController.LeftBorderTransform.transform.position.x > _skill.transform.position.x
						|| LT.GameController.BottomBorderTransform.transform.position.y > _skill.transform.position.y
						|| LT.GameController.RightBorderTransform.transform.position.x + 0.2f < _skill.transform.position.x
						|| LT.GameController.TopBorderTransform.transform.position.y + 0.2f < _skill.transform.position.y) {

						_visible = false;
				}
		}

		public override void SetRotation (Vector3 targetPos, Transform tempTransform)
		{

				float xx = (targetPos - tempTransform.position).x;
				float yy = (targetPos - tempTransform.position).y;
				float aci = 0;

				// Mathf.Atan returns radians, and 57.29578 converts them to degrees. The quadrant
				// of the target offset picks the formula; when either offset is exactly zero, no
				// case matches and the angle stays 0. Example: a target 1 right and 1 up gives
				// atan(1) = 45 degrees.
				if (xx > 0 && yy > 0)
						aci = Mathf.Atan (yy / xx) * 57.29578F;
				else if (xx < 0 && yy > 0)
						aci = 360 - Mathf.Atan (yy / xx) * 57.29578F;
				else if (xx < 0 && yy < 0)
						aci = 360 - Mathf.Atan (yy / xx) * 57.29578F;
				else if (xx > 0 && yy < 0)
						aci = 270 - Mathf.Atan (xx / yy) * 57.29578F;

				// Only the z angle changes; x and y, including any earlier 180-degree flip, are
				// kept.
				tempTransform.eulerAngles = new Vector3 (tempTransform.eulerAngles.x, tempTransform.eulerAngles.y, aci);
		}
}
