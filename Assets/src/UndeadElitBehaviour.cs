/*
 * Runs the base Start, then sets the damage deduction multiplier to 2.
 */
using LegendaryLibrary.Models.General.SkillData;
using UnityEngine;

public class UndeadElitBehaviour : EnemyBehaviour
{
	protected override void Start()
	{
		base.Start();
		DamageDeductionTimeMultipler = 2f;
   	}
}
