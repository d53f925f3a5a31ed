/// <summary>
/// Special behaviour for bandit elite enemy
/// </summary>
public class BanditElitBehaviour : EnemyBehaviour
{
    protected override void Start()
    {
        // This overrides Start without calling base.Start, so the base character start logic does
        // not run for elites.
        DamageDeductionTimeMultipler = 2f;
    }
}
