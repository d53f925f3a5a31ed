/// <summary>
/// Per-character battle bookkeeping: script reference, side flag, aggro and death state.
/// </summary>
public class CharacterOnScene
{
    public object CharacterScript { get; set; }
    public int IsEnemy { get; set; }
    public float Aggro;
    public bool IsDead;
}
