/// <summary>
/// Behaviour class for bandit shooter enemy
/// </summary>
public class BanditShooterBehaviour : EnemyThrowerBehaviour
{
    protected override void Awake()
    {
        base.Awake();
        // These values are applied after base.Awake. The shooter fires more often than the mage
        // (1s against 2s) but its projectile is slower (7 against 12).
        DamageDeductionTimeMultipler = 1.6f;
        CoolDown = 1f;
        // This name selects which throwable GetThrowable returns.
        PrefabNameOfThrowableObject = "Bandit";
        Speed = 7f;
        CharacterTeam = (int)Team.GangOfHoth;
    }
}
