namespace Assets.Dranolio.PanAdSales
{
    /// <summary>
    /// Ad settings of one kind of ad, as AdSalesController keeps them.
    /// </summary>
    public class PanAdSettings
    {
    }
}
