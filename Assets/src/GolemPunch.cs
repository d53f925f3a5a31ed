/*
 * Runs a boss punch that deals repeated damage inside a box on one side of the character.
 * SkillStart spawns the punch effect as a child of the character, mirrored and offset by facing,
 * loops the attack animation and starts SkillTick. SkillTick locks the character and waits the
 * configured delay, then fixes the hit box from the character's position at that moment. It then
 * ticks a fixed number of times, and each tick rolls new damage and applies it to every team
 * member inside the box. SkillClear restores the character and removes the handlers and the
 * effect, whether it is reached at the end of the ticks or early through the game-cycle or death
 * events.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class GolemPunch : LegendarySkill
{
		Transform _skill;
		Vector3 _arrowPositionMin;
		Vector3 _arrowPositionMax;

		public override void SkillStart (CharacterBehaviour target)
		{
				// An earlier effect still present is destroyed so the new one replaces it.
				if (_skill != null)
						Destroy (_skill.gameObject);

				Log.Write ("GolemPunch.cs: SkillStart");
				Character.CurrentStatus = CharacterStatus.Skill;
		
				_skill = ((GameObject)Instantiate (Resources.Load ("Skills/Bosses/GolemBoss/PunchEffect"), transform.position, Quaternion.identity)).transform;
				_skill.transform.parent = Character.CharacterTransform;

				// A quaternion y component below 1 covers anything short of a full 180-degree turn
				// about y. In that case the effect goes to local x -400 and is turned 180 degrees;
				// otherwise it sits at local x 400. Local height is 200 in both cases.
				if (Character.SpineAnimation.transform.rotation.y < 1) {

						_skill.transform.localPosition = new Vector3 (-400, 200, 0);
						_skill.transform.Rotate (0f, 180f, 0f);

				} else {
						_skill.transform.localPosition = new Vector3 (400, 200, 0);
		   
				}
				Character.SpineAnimation.state.SetAnimation (1, "Attack4", true);
				StartCoroutine ("SkillTick");
				SkillTickStarted = true;
		}

		public override IEnumerator SkillTick ()
		{
				Log.Write ("GolemPunch.cs: SkillTick");
				LT.GameController.CharacterDead += new System.Action<CharacterBehaviour> (Game_CharacterDead);
				LT.GameController.GameCycleEnded += GameController_GameCycleEnded;
				Character.IsTakeDamageActive = false;
				Character.CanChooseTarget = false;
				Character.UsingSkill = true;
				PlaySkillAudio();
				yield return new WaitForSeconds (LT.SkillInfos [SkillId].TimeToWaitBeforeExecution / TimeDivisionCount);
				// The box is computed once after the delay, so moving the character during the
				// ticks does not move it. It is 1.5 units wide toward -x or +x and 1 unit tall,
				// centred on the character's y.
				if (Character.SpineAnimation.transform.rotation.y < 1) {
						_arrowPositionMin = new Vector3 (Character.transform.position.x - 1.5f, Character.transform.position.y - 0.5f, Character.transform.position.z - 0.1f);
						_arrowPositionMax = new Vector3 (Character.transform.position.x, Character.transform.position.y + 0.5f, Character.transform.position.z + 0.1f);
				} else {
						_arrowPositionMax = new Vector3 (Character.transform.position.x + 1.5f, Character.transform.position.y + 0.5f, Character.transform.position.z + 0.1f);
						_arrowPositionMin = new Vector3 (Character.transform.position.x, Character.transform.position.y - 0.5f, Character.transform.position.z - 0.1f);
				}

				// The tick count is Duration / Period after both are divided by TimeDivisionCount.
				// With a TimeDivisionCount of 1, a Duration of 6 and a Period of 2 give 3 ticks,
				// each waiting one period before striking.
				for (int i = 0; i<LT.SkillInfos[SkillId].SkillEffectsPerLevel[LegendaryLibrary.Models.General.SkillData.SkillTier.Tier2].Duration / TimeDivisionCount / (LT.SkillInfos[SkillId].SkillEffectsPerLevel[LegendaryLibrary.Models.General.SkillData.SkillTier.Tier2].Period / TimeDivisionCount); i++) {
						yield return new WaitForSeconds (LT.SkillInfos [SkillId].SkillEffectsPerLevel [LegendaryLibrary.Models.General.SkillData.SkillTier.Tier2].Period / TimeDivisionCount);
						SkillOperaions ();
				}
				SkillClear ();
		}
	
		void GameController_GameCycleEnded (bool isSuccessfull)
		{
				// Stopping SkillTick first keeps any remaining ticks from dealing damage after the
				// cleanup.
				StopCoroutine ("SkillTick");
				SkillClear ();
		}

		public void SkillOperaions ()
		{
				Effect = CalculateEffect (1);
				for (int k = 0; k < LT.GameController.MyTeam.Count; k++) {
						CharacterBehaviour _character = LT.GameController.MyTeam [k];

						// Only x and y are checked, with strict bounds, so a hero exactly on an
						// edge is not hit.
						if (_character.transform.position.x > _arrowPositionMin.x && _character.transform.position.y > _arrowPositionMin.y && _character.transform.position.x < _arrowPositionMax.x && _character.transform.position.y < _arrowPositionMax.y) {
								_character.DecreaseHealth (Character, Effect, DamageTypes.Normal);
						}
				
				}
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
				Log.Write ("GolemPunch.cs: SkillClear");
				LT.GameController.CharacterDead -= new System.Action<CharacterBehaviour> (Game_CharacterDead);
				LT.GameController.GameCycleEnded -= GameController_GameCycleEnded;
				SkillTickStarted = false;

				// Character is checked for null before its flags and animation are restored; the
				// effect is destroyed in either case.
				if (Character != null) {
						Character.IsTakeDamageActive = true;
						Character.CanChooseTarget = true;
						Character.UsingSkill = false;
						Character.SpineAnimation.skeleton.SetToSetupPose ();
						if (Character.CurrentTargetBehaviour == null)
								Character.AutomaticAttack ();
						else
								Character.CurrentStatus = CharacterStatus.Chasing;
				}
		
				if (_skill != null) {
						Destroy (_skill.gameObject);
				}
		}

		public override float CalculateEffect (int level)
		{
				Log.Write ("GolemPunch.cs: CalculateEffect");
				float tempFloat = RandomNumberGenerator.Instance.ArrangedRandom (Character.CurrentMinDamage, Character.CurrentMaxDamage);
				// Example: a roll of 50 with an EffectModifier1 of 2 gives 50 × 2 × 1.4 = 140 per
				// tick.
				tempFloat *= LT.SkillInfos [SkillId].SkillEffectsPerLevel [LegendaryLibrary.Models.General.SkillData.SkillTier.Tier2].EffectModifier1 * 1.4f;
				return tempFloat;
		}

}
