/// <summary>
/// Behaviour for Bandit warrior enemy
/// </summary>
public class BanditWarriorBehaviour : EnemyBehaviour
{
}
