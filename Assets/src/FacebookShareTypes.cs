/// <summary>
/// How a Facebook share is posted.
/// </summary>
public enum FacebookShareTypes
{
    ShareAction,
    ShareOnWall
}
