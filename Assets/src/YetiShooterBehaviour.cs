/*
 * After base.Awake, sets aim time 0.6, cooldown 2, the "Yeti" projectile, speed 12, team 0 and a
 * left start rotation.
 */
using UnityEngine;
using LegendaryLibrary.Models.General.SkillData;

public class YetiShooterBehaviour : EnemyThrowerBehaviour
{	
	protected override void Awake()
	{
		base.Awake();
		AimingTime = 0.60f;
		CoolDown = 2f;
		PrefabNameOfThrowableObject = "Yeti";
		Speed = 12f;
		CharacterTeam = 0;
		StartRotation = CharacterStartRotation.Left;
	}
}
