/*
 * After base.Awake, sets aim time 0.625, the "Undead" projectile, speed 12 and team 0.
 */
using LegendaryLibrary.Models.General.SkillData;
using UnityEngine;

	public class UndeadShooterBehaviour : EnemyThrowerBehaviour 
	{

		protected override void Awake()
		{
			base.Awake();
		AimingTime = 0.625f;
		PrefabNameOfThrowableObject = "Undead";
			Speed = 12f;
			CharacterTeam = 0;

		}


}
