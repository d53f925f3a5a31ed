namespace Assets.Dranolio.PanLog
{
    /// <summary>
    /// How much a PanLog writes: None nothing, Error and Errors only errors, Warnings warnings and
    /// errors, Log and Writes everything.
    /// </summary>
    public enum DebugLevels
    {
        Error,
        Log,
        Writes,
        Warnings,
        Errors,
        None
    }
}
