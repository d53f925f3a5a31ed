/// <summary>
/// What happens to a window once its animation ends.
/// </summary>
public enum ScreenOperationsAfterAnimate
{
    Open,
    Close,
    None
}
