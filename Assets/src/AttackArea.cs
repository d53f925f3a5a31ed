/// <summary>
/// The place around a target that an attacker takes; online it comes from the server as one byte.
/// </summary>
public enum AttackArea
{
    None,
    RightCenter,
    RightTop,
    RightBottom,
    LeftCenter,
    LeftTop,
    LeftBottom,
    Ranged
}
