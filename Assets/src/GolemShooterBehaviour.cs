/*
 * Awake sets aim time, cooldown, the "Golem" projectile, speed and team 0 after the base Awake.
 * Start replaces the base Start and sets multiplier 4 and Spine scale 1.
 */
using UnityEngine;
using LegendaryLibrary.Models.General.SkillData;

public class GolemShooterBehaviour : EnemyThrowerBehaviour
{
	protected override void Start()
	{
		DamageDeductionTimeMultipler = 4f;
		SpineAnimScale = 1f;
	}
	
	protected override void Awake()
	{
		base.Awake();
		AimingTime = 1f;
		CoolDown = 2f;
		PrefabNameOfThrowableObject = "Golem";
		Speed = 12f;
		CharacterTeam = 0;
	}
}
