/*
 * Fills a special-offer store button for starter bundles or crystal packs and starts a purchase by
 * SKU on click. Awake caches the StoreItemInfo for PremiumProductType and lays out the labels
 * once. Starter bundles with gold show a gold amount, a plus sign and a shifted crystal label.
 * Crystal packs show crystals alone. OnClick reuses the cached SKU.
 */
using UnityEngine;
using LegendaryLibrary.Models.General.GameData;
using LegendaryLibrary.Models.General.SocialData;

public class Button_Store_SpecialOffer : MonoBehaviour
{
    #region Properties
    #region Public Properties

    public PremiumProductType PremiumProductType { get; set; }

    public UILabel LabelStarterAmountGold;
    public UILabel LabelStarterAmountCrystal;
    public UILabel LabelSpecialAmountCrystal;
    public UILabel LabelPrice;
    public UILabel LabelTitle;

    public Transform AmountSpecialOffer;
    public Transform AmountStarterOffer;
    public Transform PlusTransform;

    #endregion

    #region Private Properties

    private StoreItemInfo _storeItemInfo;

    public string Amount { get; set; }
    public string ItemName { get; set; }

    /// <summary>
    /// Crystal label positions: x -80 beside the plus and gold label, x 19 when alone; assigning a
    /// Vector2 to localPosition gives z 0.
    /// </summary>
    private Vector2 _labelCrystalMultiplePosition = new Vector2(-80, -7);
    private Vector2 _labelCrystalSinglePosition = new Vector2(19, -7);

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

    void OnClick()
    {
        Debug.LogWarning("User Initiated Purchase:" + _storeItemInfo.SkusId);

        LegendaryTeam.Instance.StoreController.PurchaseItem(_storeItemInfo.SkusId);
    }

    private void ArrangeLabelAndColor()
    {
        // Names the scene object after the product type, e.g. "Starter".
        this.transform.name = PremiumProductType.ToString();

        // The starter amount group is the one shown; the special-offer group stays hidden for
        // every product type.
        AmountSpecialOffer.gameObject.SetActive(false);
        AmountStarterOffer.gameObject.SetActive(true);

        // The SKU id is both the title's localization key and the key for the price in the payment
        // product list.
        string locKey = _storeItemInfo.SkusId;

        ItemName = Loc.Get(locKey);

        LabelTitle.text = ItemName;

        float gold = 0;
        float crys = 0;

        // A later gift of the same type overwrites an earlier one; missing types stay 0.
        foreach (var gifts in _storeItemInfo.ContentGifts)
        {
            if (gifts.GiftType == GiftTypes.Crystal)
                crys = gifts.Amount;
            if (gifts.GiftType == GiftTypes.Gold)
                gold = gifts.Amount;
        }

        string amountCurrency = string.Empty;
        string amountCenteString = string.Empty;

        amountCurrency = LegendaryTeam.Instance.Payment.ProductList[locKey].price;
        amountCenteString = string.Empty;

        // Types outside these cases keep the prefab's price and amount text.
        switch (_storeItemInfo.PremiumProductType)
        {
            case PremiumProductType.Starter:
            case PremiumProductType.StarterIOS:
                // Gold of 0 or less counts as crystal-only, e.g. a starter with 0 gold and 500
                // crystals shows just "500" at the single position.
                if (gold > 0)
                {
                    LabelStarterAmountGold.gameObject.SetActive(true);
                    PlusTransform.gameObject.SetActive(true);

                    // Moves the crystal label left to make room for the plus sign and gold label.
                    LabelStarterAmountCrystal.transform.localPosition = _labelCrystalMultiplePosition;

                    LabelStarterAmountGold.text = string.Format("[{0}]{1}[-]", ColorHexConverter.ColorToHex(LegendaryTeam.Instance.StoreController.GoldColor), gold.ToString("N0"));
                }
                else
                {
                    LabelStarterAmountGold.gameObject.SetActive(false);
                    PlusTransform.gameObject.SetActive(false);

                    LabelStarterAmountCrystal.transform.localPosition = _labelCrystalSinglePosition;
                }
                // Price is tinted with the crystal color in both branches, followed by a space
                // from the empty amountCenteString.
                LabelPrice.text = string.Format("[{0}]{1} {2}[-]", ColorHexConverter.ColorToHex(LegendaryTeam.Instance.StoreController.CrystalColor), amountCurrency, amountCenteString);
                LabelStarterAmountCrystal.text = string.Format("[{0}]{1}[-]", ColorHexConverter.ColorToHex(LegendaryTeam.Instance.StoreController.CrystalColor), crys.ToString("N0"));
                break;

            case PremiumProductType.CrystalHold:
            case PremiumProductType.CrystalSmall:
            case PremiumProductType.CrystalMedium:
            case PremiumProductType.CrystalBig:
            case PremiumProductType.CrystalMega:
            case PremiumProductType.CrystalGolden:
                // Crystal packs never show gold, whatever gold the gifts list.
                LabelStarterAmountGold.gameObject.SetActive(false);
                PlusTransform.gameObject.SetActive(false);

                LabelStarterAmountGold.gameObject.SetActive(false);

                LabelStarterAmountCrystal.transform.localPosition = _labelCrystalSinglePosition;

                LabelPrice.text = string.Format("[{0}]{1} {2}[-]", ColorHexConverter.ColorToHex(LegendaryTeam.Instance.StoreController.CrystalColor), amountCurrency, amountCenteString);
                LabelStarterAmountCrystal.text = string.Format("[{0}]{1}[-]", ColorHexConverter.ColorToHex(LegendaryTeam.Instance.StoreController.CrystalColor), crys.ToString("N0"));
                break;
        }
    }
    #endregion Methods
}
