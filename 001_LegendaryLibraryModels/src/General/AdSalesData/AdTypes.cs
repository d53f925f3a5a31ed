namespace LegendaryLibrary.Models.General.AdSalesData {
    public enum AdTypes {
        /// <summary>
        /// Spaced by 10 with None as 0, so a default value means no ad.
        /// </summary>
        None = 0,
        Static = 10,
        Interstisitals = 20,
        Video = 30,
        Offerwall = 40
    }
}
