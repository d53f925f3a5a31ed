/*
 * Werewolf elite enemy with no code beyond EnemyBehaviour.
 */
using UnityEngine;
using LegendaryLibrary.Models.General.SkillData;

public class WereWolfElitBehaviour : EnemyBehaviour
{
}
