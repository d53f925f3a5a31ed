/// <summary>
/// What a wheel of fortune spin is paid with.
/// </summary>
public enum SpinFeeType
{
    Spin,
    Crystal
}
