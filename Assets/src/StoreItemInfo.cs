/*
 * Describes one store entry for display, and converts a dictionary of premium products into these
 * entries keyed by product type. The conversion copies product fields and derives its flags from
 * the key and from whether the product is an ExclusivePremiumProduct. It then hands each
 * non-campaign entry and its picture URL to LegendaryTeam.GetSlotPicture.
 */
using System.Collections.Generic;
using Assets.Scripts.GUI.Store.StoreHelpers;
using LegendaryLibrary;
using LegendaryLibrary.Models.General.GameData;
using LegendaryLibrary.Models.General.SocialData;
using UnityEngine;
using System;

public class StoreItemInfo {
    #region Properties

    public PremiumProductType PremiumProductType { get; set; }
    public string StoreItemName { get; set; }
    public string StoreItemPrice { get; set; }
    public string StoreUserCurrency { get; set; }
    public string SkusId { get; set; }
    public string PictureUrl { get; set; }
    public string AdvancedCampaignUniqueID { get; set; }
    /// <summary>
    /// Holds the product's ExtraCredits divided by 100, so a stored 150 becomes 1.5.
    /// </summary>
    public float ExtraCredits { get; set; }
    public bool IsSpecialOffer { get; set; }
    public bool IsCampaign { get; set; }
    public bool IsRookiesDeal { get; set; }
    public List<Gift> ContentGifts { get; set; }
    public int ValidBeforeRegistrationDays { get; set; }
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
    public Texture2D Texture { get; set; }

    #endregion

    public StoreItemInfo() {
    }

    #region Methods

    //*------------------------------------------------------------------------------
    public static Dictionary<PremiumProductType, StoreItemInfo> DeserializePremiumProductItemsDictionary(Dictionary<PremiumProductType, PremiumProduct> products) {
        var retData = new Dictionary<PremiumProductType, StoreItemInfo>();

        StoreItemInfo goods = null;
        foreach (var product in products) {
            // The flags test product.Key, while the dictionary key below comes from
            // product.Value.PremiumProductType. For non-exclusive products, the exclusive-only
            // fields fall back to an empty ID, zero days, and the current UTC time for both dates.
            // SkusId takes the Google item key for every product.
            goods = new StoreItemInfo() {
                PremiumProductType = product.Value.PremiumProductType,
                StoreItemName = product.Value.PremiumProductType.ToString(),
                IsSpecialOffer = product.Key == PremiumProductType.MinorPack || product.Key == PremiumProductType.MediumPack,
                IsCampaign = product.Value is ExclusivePremiumProduct,
                IsRookiesDeal = product.Key == PremiumProductType.RookiesDeal || product.Key == PremiumProductType.RookiesDeal_Splittable,
                PictureUrl = product.Value.URL,
                ExtraCredits = product.Value.ExtraCredits / 100.0f,
                ContentGifts = product.Value.Contents,
                AdvancedCampaignUniqueID = product.Value is ExclusivePremiumProduct ? ((ExclusivePremiumProduct)product.Value).ExclusiveProductID : string.Empty,
                ValidBeforeRegistrationDays = product.Value is ExclusivePremiumProduct ? ((ExclusivePremiumProduct)product.Value).ValidBeforeRegistrationDays : 0,
                StartDate = product.Value is ExclusivePremiumProduct ? ((ExclusivePremiumProduct)product.Value).StartDate : DateTime.UtcNow,
                EndDate = product.Value is ExclusivePremiumProduct ? ((ExclusivePremiumProduct)product.Value).EndDate : DateTime.UtcNow,
                SkusId = product.Value.ItemKeyGoogle
            };

            // Add throws ArgumentException if two products carry the same PremiumProductType
            // value, which aborts the whole conversion.
            retData.Add(goods.PremiumProductType, goods);

            // Campaign entries get no GetSlotPicture call, and this method never assigns Texture
            // for any entry.
            if (!goods.IsCampaign) {
                // NOTE: Get pictures for regular PremiumProductTypes
                LegendaryTeam.Instance.GetSlotPicture(goods, goods.PictureUrl);
            }
        }
        return retData;
    }

    #endregion
}
