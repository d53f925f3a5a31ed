/*
 * Runs the base Start, then sets the damage deduction multiplier to 2.5.
 */
using LegendaryLibrary.Models.General.SkillData;
using UnityEngine;

public class UndeadWarriorBehaviour : EnemyBehaviour
{
	protected override void Start()
	{
		base.Start();
		DamageDeductionTimeMultipler = 2.5f;
   	}
}
