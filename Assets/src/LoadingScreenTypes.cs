/// <summary>
/// Size of the loading panel.
/// </summary>
public enum LoadingScreenTypes
{
    Big,
    Small
}
