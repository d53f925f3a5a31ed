/*
 * Start runs the base Start and then sets multiplier 4.2. Awake runs the base Awake, then sets aim
 * time 0.6, the "WereWolfMage" projectile and speed 12.
 */
using UnityEngine;
using LegendaryLibrary.Models.General.SkillData;

public class WereWolfMageBehaviour : EnemyThrowerBehaviour
{
	protected override void Start()
	{
		base.Start();
		DamageDeductionTimeMultipler = 4.2f;
	}
	
	protected override void Awake()
	{
		base.Awake();
		AimingTime = 0.6f;
		PrefabNameOfThrowableObject = "WereWolfMage";
		Speed = 12f;
	}

}
