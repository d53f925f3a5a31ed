/*
 * Turns the priest's attack into a heal. Attack starts a coroutine that moves the shared heal
 * particle emitter to the target and emits at the end of the frame. After 0.2 seconds it raises
 * the target's health by AttackPower. An AI commander priest facing at most one opponent goes
 * Bored instead. ResetStats halves DamageDeductionTime after the base reset.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Dranolio.PanAssetBundle.Models;
using LegendaryLibrary.Models.General.CharacterData;
using LegendaryLibrary.Models.General.ItemData;
using LegendaryLibrary.Models.General.SkillData;
using UnityEngine;
using Spine;

public class PriestBehaviour : CharacterBehaviour
{

    protected override void Start()
	{
		DamageDeductionTimeMultipler = 2.5f;
	}
	
	public override void Attack()
	{
		// Non-commanders always heal. A commander heals only while more than one opposing
		// character remains.
		if (!IsAiCommanderCharacter || LegendaryTeam.Instance.GameController.OtherTeam.Count > 1)
		{
			StartCoroutine(StartHealPrefab());
		}
		else
		{
			CurrentStatus = CharacterStatus.Bored;
		}
	}
	
	IEnumerator StartHealPrefab()
	{
		// The target can be gone before the effect is placed.
		if (CurrentTargetBehaviour == null)
			yield break;
		
		// Offsets the effect by (0, -0.09, -0.1) from the target's position.
		LegendaryTeam.Instance.GameController.HealPrefabParticleEmitter.transform.position = CurrentTargetBehaviour.CharacterTransform.position + new Vector3(0, -0.09f, -0.1f);
		
		yield return new WaitForEndOfFrame();
		LegendaryTeam.Instance.GameController.HealPrefabParticleEmitter.Emit();
		
		yield return new WaitForSeconds(0.2f);
		
		// The target is checked again because it can be lost during the waits.
		if (CurrentTargetBehaviour == null)
			yield break;
		
		// Relies on enum order: modes at or above Online roll a new heal amount from the min and
		// max damage and the crit stats. Other modes heal by the AttackPower already set.
		if (LegendaryTeam.Instance.Game.CurrentBattleMode >= BattleModes.Online)
		{
			bool isCritical;
			AttackPower = RandomNumberGenerator.Instance.CalculateDamage((int)CurrentMinDamage, (int)CurrentMaxDamage,
				0, out isCritical, (int)HeroInfos.FinalCharacterStats.CriticalChance, HeroInfos.FinalCharacterStats.CriticalMultipler);
		}
		CurrentTargetBehaviour.IncreaseHealth(AttackPower, DamageTypes.Normal);		
	}
	
	public override void ResetStats()
	{
		base.ResetStats();
		
		// Halves whatever the base reset produced, for example 1.0 becomes 0.5.
		DamageDeductionTime /= 2;
	}
	
	public override void MainMenuAnimation()
	{
		if (!CheckOpenMainMenuAnimationRequirements())
			return;
		
		SpineAnimation.state.SetAnimation(1, "Attack", false);
		SpineAnimation.state.AddAnimation(1, "Stand", true, 0);
		base.MainMenuAnimation();
	}
}
