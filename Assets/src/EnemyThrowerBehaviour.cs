using UnityEngine;

/// <summary>
/// Class to handle common enemy behaviours which are throwers
/// </summary>
public class EnemyThrowerBehaviour : EnemyBehaviour
{
    public float AimingTime;
    protected Throwable Throwable;

    /// <summary>
    /// Movement speed of the throwable object 
    /// </summary>
    public float Speed { get; set; }

    /// <summary>
    /// Time to wait after throw the object
    /// </summary>
    public float CoolDown { get; set; }

    /// <summary>
    /// Throwable's asset bundle name which will be downloaded
    /// </summary>
    public string PrefabNameOfThrowableObject { get; set; }


    /// <summary>
    /// This empty override keeps throwers from running the Start logic of EnemyBehaviour and
    /// CharacterBehaviour, including the value 3 for DamageDeductionTimeMultipler, so subclasses
    /// set their values in Awake instead.
    /// </summary>
    protected override void Start()
    {
        //Explicit to block basic character behaviour
    }

    /// <summary>
    /// Throw an object to his target
    /// </summary>
    public override void Attack()
    {
        CalculateDamage();
        // The damage is calculated first, so the throwable carries the AttackPower and damage type
        // of this attack.
        Throwable = LegendaryTeam.Instance.GameController.GetThrowable(PrefabNameOfThrowableObject, false);
        Throwable.AttackerCharacter = this;
        Throwable.DamageValue = AttackPower;
        Throwable.DamageType = LastDamageType;
        Throwable.TargetCharacter = CurrentTargetBehaviour;
        // The throwable is launched from the throwing bone, which must be assigned.
        Throwable.ThrowingPosition = ThrowingBoneTransform.position;
        Throwable.Fire();
    }

    /// <summary>
    /// Dies enemy thrower with additionial operations
    /// </summary>
    public override void Die()
    {
        base.Die();
        AudioSource.Stop();
    }
}
