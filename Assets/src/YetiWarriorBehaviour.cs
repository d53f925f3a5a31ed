/*
 * Sets multiplier 2.3 in a Start that replaces the base Start.
 */
using LegendaryLibrary.Models.General.SkillData;
using UnityEngine;

public class YetiWarriorBehaviour : EnemyBehaviour
{
    protected override void Start()
    {
        DamageDeductionTimeMultipler = 2.3f;
    }
}
