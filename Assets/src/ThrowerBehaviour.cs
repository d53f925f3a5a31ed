/*
 * Base class for ranged characters. Attack calculates damage, gets a projectile by prefab name
 * from the GameController, copies in the attacker, damage, damage type, target and throwing-bone
 * position, and fires it. Subclasses choose the prefab, speed and aim time in Awake.
 */
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Models.General.ItemData;
using LegendaryLibrary.Models.General.SkillData;
using UnityEngine;
using Spine;

public class ThrowerBehaviour : CharacterBehaviour
{
	public float AimingTime;
	
	public float Speed { get; set; }
	public string PrefabNameOfThrowableObject { get; set; }
    public Throwable Throwable { get; set; }

	public override void Attack()
	{
		// A SinLordBehaviour with IsSummed set uses the base attack and fires no projectile.
		if (this is SinLordBehaviour && ((SinLordBehaviour)this).IsSummed)
		{
			base.Attack();
			return;
		}

		// Called before AttackPower and LastDamageType are copied into the projectile below.
		CalculateDamage();

	    this.Throwable = LegendaryTeam.Instance.GameController.GetThrowable(PrefabNameOfThrowableObject);
        this.Throwable.AttackerCharacter = this;
        this.Throwable.DamageValue = AttackPower;
        this.Throwable.DamageType = LastDamageType;
        this.Throwable.TargetCharacter = CurrentTargetBehaviour;
        this.Throwable.ThrowingPosition = ThrowingBoneTransform.position;
        this.Throwable.Fire();


	}
}
