/*
 * Sends a homing sword from the boss's sword bone to its current target and deals one hit on
 * arrival. SkillStart records the attack animation's length in SkillTime, creates the sword hidden
 * and starts SkillTick. After the configured delay, SkillTick shows the sword at the bone and
 * steers it toward a point beside the target every 0.01 seconds. On arrival it damages the target,
 * hides the sword and waits out the rest of the animation before calling SkillClear. The
 * mid-flight audio source plays only while the sword is moving. The end of the game cycle or this
 * character's death stops the coroutine and clears early.
 */
using UnityEngine;
using System.Collections;

public class UndeadBossSword : LegendarySkill
{
		Transform _skill;
		Transform _sword;
		public AudioSource SwordMidTimeAudioSource;
		public float Speed = 10;

		public override void SkillStart (CharacterBehaviour target)
		{
				if (_skill != null)
						Destroy (_skill.gameObject);

				Character.SkillToBeUsed = 0;

				Log.Write ("UndeadBossSword.cs: SkillStart");
				Character.CurrentStatus = CharacterStatus.Skill;
				WillBeArrangeBoneTransform = true;

				StartCoroutine (ArrangeBone ("11", Character.ThrowingBoneTransform, 0, 0));
				_sword = Character.ThrowingBoneTransform;	

				// Target comes from CurrentTargetBehaviour and is read immediately, so the skill
				// needs a current target at start.
				Target = Character.CurrentTargetBehaviour;
		
				Character.ArrangeCharacterRotation ((Vector2)Target.CharacterTransform.localPosition);

				_skill = ((GameObject)Instantiate (Resources.Load ("Skills/Bosses/UndeadBoss/UndeadBossSword"), _sword.position, Quaternion.identity)).transform;


				if (Character.SpineAnimation.transform.rotation.y < 1) {
						_skill.transform.Rotate (0f, 180f, 0f);
				}

				// The sword stays hidden until SkillTick moves it to the bone's current position
				// after the delay.
				_skill.gameObject.SetActive (false);

				Character.SpineAnimation.state.SetAnimation (1, "Attack4", false);
				SkillTime = Character.SpineAnimation.state.GetCurrent (1).Animation.duration;
				StartCoroutine ("SkillTick");
				SkillTickStarted = true;
		}

		public override IEnumerator SkillTick ()
		{
				Log.Write ("UndeadBossSword.cs: SkillTick");
				LT.GameController.CharacterDead += new System.Action<CharacterBehaviour> (Game_CharacterDead);
				LT.GameController.GameCycleEnded += GameController_GameCycleEnded;
				Character.IsTakeDamageActive = false;

				Character.CanChooseTarget = false;
				Character.UsingSkill = true;
				yield return new WaitForSeconds (LT.SkillInfos [SkillId].TimeToWaitBeforeExecution / TimeDivisionCount);

				SwordMidTimeAudioSource.Play ();

				_skill.position = _sword.position;
				_skill.gameObject.SetActive (true);
				Vector3 tempVector = (Vector3.right + Vector3.up);
				// The aim point is the target's position shifted by (1,1,0) × 0.3 or × -0.3,
				// chosen by the sign of the target's rotation quaternion y. That shift is about
				// 0.42 units, inside the 0.5 stop distance, so reaching the aim point ends the
				// flight.
				Vector3 tempPos = Target.CharacterTransform.rotation.y > 0 ? Target.CharacterTransform.position + tempVector * 0.3f : Target.CharacterTransform.position + tempVector * -0.3f;

				// Distance is taken in x and y only, and against the target's real position rather
				// than the shifted aim point.
				while (Vector2.Distance (Target.CharacterTransform.position, _skill.position) > 0.5f) {
						// The direction uses the aim point from the previous step, which is
						// refreshed afterward. Each step moves SpeedOfThrower / 20 units, for
						// example 0.5 units when SpeedOfThrower is 10.
						Vector2 normalizedDist = ((tempPos - _skill.position).normalized / 20f);
						tempPos = Target.CharacterTransform.rotation.y > 0 ? Target.CharacterTransform.position + tempVector * 0.3f : Target.CharacterTransform.position + tempVector * -0.3f;
						_skill.position += (Vector3)normalizedDist * SpeedOfThrower;
						yield return new WaitForSeconds (0.01f);
				}
				SwordMidTimeAudioSource.Stop ();

				SkillOperations ();
				PlaySkillAudio();
				_skill.gameObject.SetActive (false);
				// The wait is the current track-1 animation's duration minus the SkillTime
				// recorded at start, and it is skipped when track 1 is empty.
				if (Character.SpineAnimation.state.GetCurrent (1) != null)
						yield return new WaitForSeconds (Character.SpineAnimation.state.GetCurrent (1).animation.duration - SkillTime);
				SkillClear ();
		}

		void GameController_GameCycleEnded (bool isSuccesfull)
		{
				StopCoroutine ("SkillTick");
				SkillClear ();
		}

		public override void SkillClear ()
		{
				Log.Write ("UndeadBossSword.cs: SkillClear");
				LT.GameController.CharacterDead -= new System.Action<CharacterBehaviour> (Game_CharacterDead);
				LT.GameController.GameCycleEnded -= GameController_GameCycleEnded;
				Character.UsingSkill = false;
				SkillTickStarted = false;
				Character.IsTakeDamageActive = true;
				Character.CanChooseTarget = true;
				WillBeArrangeBoneTransform = false;
				if (_skill != null) {
						Destroy (_skill.gameObject);
				}
				Character.SpineAnimation.skeleton.SetToSetupPose ();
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

		void SkillOperations ()
		{
				Effect = CalculateEffect (1);

				// Damage goes to Target alone, not to others near it.
				Target.DecreaseHealth (Character, Effect, DamageTypes.Normal);
		}

		public override float CalculateEffect (int level)
		{
				Log.Write ("UndeadBossSword.cs: CalculateEffect");
				bool crit;
				float tempFloat;
				// With a current target, the roll goes through CalculateDamage using that target's
				// armor and the base critical stats, and the crit flag is discarded; without a
				// target it is a plain roll. Either way the result is scaled by 1 +
				// EffectModifier1, for example 50 × (1 + 0.5) = 75.
				if (Character.CurrentTargetBehaviour != null)
						tempFloat = RandomNumberGenerator.Instance.CalculateDamage ((int)Character.CurrentMinDamage, (int)Character.CurrentMaxDamage, (int)Character.CurrentTargetBehaviour.CurrentArmor, out crit, (int)Character.Character.BaseCharacterStats.CriticalChance, Character.Character.BaseCharacterStats.CriticalMultipler);
				else
						tempFloat = RandomNumberGenerator.Instance.ArrangedRandom (Character.CurrentMinDamage, Character.CurrentMaxDamage);
				tempFloat *= 1f + LT.SkillInfos [SkillId].SkillEffectsPerLevel [LegendaryLibrary.Models.General.SkillData.SkillTier.Tier2].EffectModifier1;
				return tempFloat;
		}

}
