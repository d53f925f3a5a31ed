using System;
using System.Collections.Generic;
using LegendaryLibrary.Models.General.AdSalesData;

namespace Assets.Dranolio.PanAdSales
{
    /// <summary>
    /// What PanAdSales knows of the player when it decides whether an ad may be shown.
    /// </summary>
    public class PanCustomer
    {
        /// <summary>
        /// When each kind of ad was last shown, for the video cooldown.
        /// </summary>
        public Dictionary<AdTypes, DateTime> LastAdvertisementShownOn { get; set; }

        public bool IsPayingUser { get; set; }

        public short MaxAchievedLevel { get; set; }

        public short LevelPlayedInCurrentSession { get; set; }

        /// <summary>
        /// Language and device type, which select the ad settings that apply.
        /// </summary>
        public PanDependency Dependancy { get; set; }
    }
}
