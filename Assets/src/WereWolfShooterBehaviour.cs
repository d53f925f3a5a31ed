/*
 * After base.Awake, sets aim time 0.5, the "WereWolf" projectile, speed 10 and team 0.
 */
using UnityEngine;
using LegendaryLibrary.Models.General.SkillData;

public class WereWolfShooterBehaviour : EnemyThrowerBehaviour
{
	protected override void Awake()
	{
		base.Awake();

		AimingTime = 0.5f;
		PrefabNameOfThrowableObject = "WereWolf";
		Speed = 10f;
		CharacterTeam = 0;
	}
}
