namespace Assets.Dranolio.PanAssetBundle.Models
{
    /// <summary>
    /// Kinds of asset loaded from an asset bundle.
    /// </summary>
    public enum PanAssetTypes
    {
        NGUIAtlas,
        Texture,
        Audio
    }
}
