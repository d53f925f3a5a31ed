/*
 * After base.Awake, sets aim time 0.6, the "UndeadMage" projectile and speed 12.
 */
using LegendaryLibrary.Models.General.SkillData;
using UnityEngine;

public class UndeadMageBehaviour : EnemyThrowerBehaviour
{
	protected override void Awake()
	{
		base.Awake();
		AimingTime = 0.6f;
		PrefabNameOfThrowableObject = "UndeadMage";
		Speed = 12f;
	}


}
