namespace Assets.Dranolio.PanAssetBundle.Models
{
    /// <summary>
    /// Asset bundle packages. Continent packages are also found by name ("Continent" and the map number), so names must stay as they are.
    /// </summary>
    public enum PanABPackageIdentifiers
    {
        MakeGamePlayable,
        Continent1,
        ContinentTextures,
        BackgroundAudio,
        None,
        Continent2,
        Continent3,
        Continent4,
        Continent5,
        InitialLoading
    }
}
