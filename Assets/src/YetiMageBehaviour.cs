/*
 * After base.Awake, sets cooldown 2, the "YetiMage" projectile and speed 12.
 */
using UnityEngine;
using LegendaryLibrary.Models.General.SkillData;

public class YetiMageBehaviour : EnemyThrowerBehaviour
{	
	protected override void Awake()
	{
		base.Awake();
		CoolDown = 2f;
		PrefabNameOfThrowableObject = "YetiMage";
		Speed = 12f;
	}
}
