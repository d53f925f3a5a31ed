/// <summary>
/// Direction of a flag item button. Read as a bool by Window_EditFlag.ChangeItem(isLeft), so Left is
/// the non-zero one.
/// </summary>
public enum ChangeDirection
{
    Right,
    Left
}
