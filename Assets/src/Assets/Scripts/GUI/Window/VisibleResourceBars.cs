namespace Assets.Scripts.GUI.Window
{
    /// <summary>
    /// Which resource bars show over a window.
    /// </summary>
    public enum VisibleResourceBars
    {
        Current,
        Currency,
        Automatic,
        CurrencyEnergy,
        None,
        CurrencyRank,
        OnlyEnergy,
        OnlyRank,
        CurrencyEnergySpin,
        EnergyRank
    }
}
