/*
 * After base.Awake, sets multiplier 3, cooldown 2, the "GolemMage" projectile and speed 12.
 */
using UnityEngine;
using LegendaryLibrary.Models.General.SkillData;

public class GolemMageBehaviour : EnemyThrowerBehaviour
{	
	protected override void Awake()
	{
		base.Awake();
		DamageDeductionTimeMultipler = 3f;
		CoolDown = 2f;
		PrefabNameOfThrowableObject = "GolemMage";
		Speed = 12f;
	}
}
