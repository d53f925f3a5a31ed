/*
 * Sets multiplier 3.2 in a Start that replaces the base Start.
 */
using UnityEngine;
using LegendaryLibrary.Models.General.SkillData;

public class WereWolfWarriorBehaviour : EnemyBehaviour
{

    protected override void Start()
    {
        DamageDeductionTimeMultipler = 3.2f;
    }
}
