/// <summary>
/// Behaviour class for bandit mage enemy
/// </summary>
public class BanditMageBehaviour : EnemyThrowerBehaviour
{
    protected override void Awake()
    {
        base.Awake();
        // These values are applied after base.Awake so that they overwrite anything the base sets.
        DamageDeductionTimeMultipler = 2.2f;
        CoolDown = 2f;
        // This name selects which throwable GetThrowable returns.
        PrefabNameOfThrowableObject = "BanditMage";
        Speed = 12f;
        CharacterTeam = (int)Team.GangOfHoth;
    }
}
