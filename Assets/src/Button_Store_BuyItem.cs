/*
 * Fills a crystal pack store button from store data and sends a purchase by SKU when clicked.
 * Awake looks up the StoreItemInfo for PremiumProductType in the store controller.
 * ArrangeLabelAndColor then writes the title, price, crystal amount and bonus badge once. OnClick
 * later reuses that cached info.
 */
using UnityEngine;
using LegendaryLibrary.Models.General.GameData;
using LegendaryLibrary.Models.General.SocialData;

public class Button_Store_BuyItem : MonoBehaviour
{
    #region Properties
    #region Public Properties

    public PremiumProductType PremiumProductType { get; set; }

    public UILabel LabelAmount;
    public UILabel LabelPrice;
    public UILabel LabelExtraCreditAmount;
    public UILabel LabelTitle;

    public UISprite Background;
    public UISprite PriceBackground;
    public UISprite ExtraCreditBackground;
    public UISprite IconSprite;

    public UITexture Texture;

    public Color SpecialOfferPriceBackgroundColor;
    public Color SpecialOfferExtraCreditBackgroundColor;



    #endregion

    #region Private Properties

    /// <summary>
    /// Cached in Awake and read by both ArrangeLabelAndColor and OnClick.
    /// </summary>
    private StoreItemInfo _storeItemInfo;
    public string Amount { get; set; }
    public string ItemName { get; set; }

    #endregion

    #endregion Properties

    #region Methods

    #region Global Events
    private void Awake()
    {
        _storeItemInfo = LegendaryTeam.Instance.StoreController.AllStoreItemInfos[PremiumProductType];
        ArrangeLabelAndColor();
    }

    #endregion

    /// <summary>
    /// Click handler that hands only the cached SKU id to the store controller's purchase call.
    /// </summary>
    void OnClick()
    {

        Debug.LogWarning("User Initiated Purchase:" + _storeItemInfo.SkusId);

        LegendaryTeam.Instance.StoreController.PurchaseItem(_storeItemInfo.SkusId);
    }

    private void ArrangeLabelAndColor()
    {
        // Renames the scene object after the product type, e.g. a CrystalBig button is named
        // "CrystalBig".
        this.transform.name = PremiumProductType.ToString();

        // Without a texture in the store data, the prefab's existing texture stays.
        if (_storeItemInfo.Texture != null)
        {
            Texture.mainTexture = _storeItemInfo.Texture;
        }

        // The SKU id is both the localization key for the title and the key into the payment
        // product list for the price.
        string locKey = _storeItemInfo.SkusId;

        ItemName = Loc.Get(locKey);

        LabelTitle.text = ItemName;

        float gold = 0;
        float crys = 0;

        // A later gift of the same type overwrites an earlier one; with no crystal gift the amount
        // stays 0.
        foreach (var gifts in _storeItemInfo.ContentGifts)
        {
            if (gifts.GiftType == GiftTypes.Crystal)
                crys = gifts.Amount;
            if (gifts.GiftType == GiftTypes.Gold)
                gold = gifts.Amount;
        }

        // ExtraCredits is a fraction: 0.25 gives 25 for the "+25% FREE" badge.
        float bonusExtraCreditsPercentage = _storeItemInfo.ExtraCredits * 100;

        float finalCrys;
        string amountCurrency = string.Empty;
        string amountCenteString = string.Empty;

        amountCurrency = LegendaryTeam.Instance.Payment.ProductList[locKey].price;
        amountCenteString = string.Empty;


        // Zero or negative ExtraCredits hides the badge and shows the base crystal count.
        if (_storeItemInfo.ExtraCredits <= 0)
        {
            LabelExtraCreditAmount.gameObject.SetActive(false);

            // Only crystal pack types set price, amount and icon; any other type leaves those
            // widgets as authored.
            switch (_storeItemInfo.PremiumProductType)
            {
                case PremiumProductType.CrystalHold:
                case PremiumProductType.CrystalSmall:
                case PremiumProductType.CrystalMedium:
                case PremiumProductType.CrystalBig:
                case PremiumProductType.CrystalMega:
                case PremiumProductType.CrystalGolden:
                    // The store's price string plus a trailing space from the empty
                    // amountCenteString, wrapped in a crystal-colored tag closed by [-].
                    LabelPrice.text = string.Format("[{0}]{1} {2}[-]", ColorHexConverter.ColorToHex(LegendaryTeam.Instance.StoreController.CrystalColor), amountCurrency, amountCenteString);
                    // N0 gives group separators and no decimals in the current culture, e.g. 1250
                    // shows as 1,250.
                    LabelAmount.text = string.Format("[{0}]{1}[-]", ColorHexConverter.ColorToHex(LegendaryTeam.Instance.StoreController.CrystalColor), crys.ToString("N0"));

                    IconSprite.spriteName = "icon-currency-diamond";
                    break;
            }
        }
        else
        {
            LabelExtraCreditAmount.gameObject.SetActive(true);
            LabelExtraCreditAmount.text = string.Format("+{0}% FREE", bonusExtraCreditsPercentage.ToString());

            // Bonus crystals are added and rounded up: 333 crystals with 0.1 extra gives 366.3,
            // shown as 367.
            finalCrys = crys * (1 + _storeItemInfo.ExtraCredits);
            finalCrys = Mathf.CeilToInt(finalCrys);

            switch (_storeItemInfo.PremiumProductType)
            {
                case PremiumProductType.CrystalHold:
                case PremiumProductType.CrystalSmall:
                case PremiumProductType.CrystalMedium:
                case PremiumProductType.CrystalBig:
                case PremiumProductType.CrystalMega:
                case PremiumProductType.CrystalGolden:
                    LabelPrice.text = string.Format("[{0}]{1} {2}[-]", ColorHexConverter.ColorToHex(LegendaryTeam.Instance.StoreController.CrystalColor), amountCurrency, amountCenteString);
                    LabelAmount.text = string.Format("[{0}]{1}[-]", ColorHexConverter.ColorToHex(LegendaryTeam.Instance.StoreController.CrystalColor), finalCrys.ToString("N0"));
                    IconSprite.spriteName = "icon-currency-diamond";
                    break;
            }
        }
    }

    #endregion Methods

}
