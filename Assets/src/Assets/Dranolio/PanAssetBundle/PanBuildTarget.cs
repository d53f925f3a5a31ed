namespace Assets.Dranolio.PanAssetBundle
{
    /// <summary>
    /// Platforms that asset bundles are built for; the name goes into the download address.
    /// </summary>
    public enum PanBuildTarget
    {
        StandaloneWindows64,
        WebGL,
        WebPlayer,
        iOS,
        Android,
        StandaloneLinux,
        StandaloneOSXIntel,
        Metro
    }
}
