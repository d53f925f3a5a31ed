/*
 * Sets multiplier 2 in a Start that replaces the base Start.
 */
using UnityEngine;
using LegendaryLibrary.Models.General.SkillData;

public class GolemWarriorBehaviour : EnemyBehaviour
{
	protected override void Start()
	{
		DamageDeductionTimeMultipler = 2f;
	}
}
