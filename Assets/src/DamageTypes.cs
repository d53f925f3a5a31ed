/// <summary>
/// How a hit is dealt.
/// </summary>
public enum DamageTypes
{
    Normal,
    TakeDamage,
    Critical
}
