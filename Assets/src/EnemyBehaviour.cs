/// <summary>
/// Class to handle common enemy behaviours which control their conditions
/// </summary>
public class EnemyBehaviour : CharacterBehaviour
{
    /// <summary>
    /// Indicates if an aggro is created by this enemy or not(Aggro mechanism for online)
    /// </summary>
    protected bool AggroCreated;

    protected override void Start()
    {
        base.Start();
        DamageDeductionTimeMultipler = 3f;
    }

    protected override void Awake()
    {
        base.Awake();
        // CharacterId must be a key in Enemies before Awake runs, otherwise this lookup fails.
        Character = LegendaryTeam.Instance.Enemies[CharacterId];
    }

    /// <summary>
    /// Resets the current variables of character
    /// </summary>
    public override void ResetVariables()
    {
        // Clearing the flag lets the next hit pick a target again after a reset.
        AggroCreated = false;
        base.ResetVariables();
    }

    /// <summary>
    /// Dies character with the special enemy operations
    /// </summary>
    public override void Die()
    {
        base.Die();
        AudioSource.Stop();

        // The enemy is removed from the opposing team list so that it is no longer counted or
        // targeted.
        if (LegendaryTeam.Instance.GameController.OtherTeam.Contains(this))
        {
            LegendaryTeam.Instance.GameController.OtherTeam.Remove(this);
        }
    }

    /// <summary>
    /// Decreases the current health of the character with talent controls
    /// </summary>
    /// <param name="damageDealer">Character that deals damage to this character</param>
    /// <param name="decreaseValue">Value to decrease</param>
    /// <param name="damageType">TackDamage,FireDamage,ColdDamage</param>
    public override bool DecreaseHealth(CharacterBehaviour damageDealer, float decreaseValue, DamageTypes damageType = DamageTypes.TakeDamage)
    {
        //Integrity control
        if (decreaseValue <= 0 || !IsTargetable)
        {
            // Damage of zero or less, or damage to a target that cannot be targeted, is ignored.
            // It reports the enemy as not killed and does not change aggro.
            return false;
        }

        // The multiplier is applied before the base call, so the health loss and any kill check
        // use the scaled value.
        decreaseValue *= TakeDamageMultipler;
        DamageDealer = damageDealer;
        bool isKilled = base.DecreaseHealth(damageDealer, decreaseValue, damageType);

        // The enemy retargets on its first hit, or when a different attacker has higher aggro than
        // the current target.
        if (!AggroCreated || (CurrentTargetBehaviour != null && damageDealer.CurrentAggro > CurrentTargetBehaviour.CurrentAggro && CurrentTargetBehaviour != damageDealer))
        {
            if (!UsingSkill && damageDealer.IsTargetable)
            {
                //Aggro mechanism for online
                if (LegendaryTeam.Instance.Game.CurrentBattleMode == BattleModes.Offline || LegendaryTeam.Instance.Game.CurrentBattleMode == BattleModes.Eternal)
                {
                    // Aggro is only set here in offline and eternal battles; in other modes
                    // AggroCreated stays false, so every hit repeats the check.
                    AggroCreated = true;
                    LegendaryTeam.Instance.Game.BeginAttack(this, damageDealer);
                    LegendaryTeam.Instance.GameController.FireTargetCharacterSelected(this, damageDealer);
                }
            }
        }

        return isKilled;
    }
}
