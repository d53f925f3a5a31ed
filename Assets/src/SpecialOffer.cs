/*
 * Fills one special offer panel from the store and lets the user buy it. Awake sets the title from
 * the product type. OnEnable looks up the product's StoreItemInfo and price, and subscribes the
 * buy button and, for the V3 starter pack only, the item reward. It then activates store events
 * and writes each gift into its label, and OnDisable reverses the subscriptions and store events.
 */
using System;
using LegendaryLibrary.Models.General.GameData;
using LegendaryLibrary.Models.General.ItemData;
using LegendaryLibrary.Models.General.SocialData;
using UnityEngine;

public class SpecialOffer : MonoBehaviour
{
    public PremiumProductType PremiumProductType;

    public Transform BuyNowButton;
    public UILabel PriceLabel;

    public UILabel GoldLabel;
    public UILabel CrystalLabel;
    public UILabel InfiniteEnergyLabel;

    public UISprite ItemSprite;
    public UILabel ItemLabel;
    public Transform ItemTransform;

    public UILabel TitleLabel;

    private string priceText;
    private string currencySymbolText;

    private StoreItemInfo _storeItemInfo;
    private string _skusId;

    private Item _item;

    private LegendaryTeam _lt;
    public LegendaryTeam LT
    {
        get
        {
            return this._lt ?? (this._lt = LegendaryTeam.Instance);
        }
    }

    private void Awake()
    {
        // Only the two daily campaigns and the V3 and V4 starter packs get a title; other types
        // keep the label's existing text.
        switch (PremiumProductType)
        {
            case PremiumProductType.DailyCampaign1:
            case PremiumProductType.DailyCampaign2:
                this.TitleLabel.text = Loc.MainMenu_SpecialOffer.ToUpper(CommonUIController.UserCultereInfo);
                break;
            case PremiumProductType.MFG_4000_Starter_Pack_V3:
            case PremiumProductType.MFG_4000_Starter_Pack_V4:
                this.TitleLabel.text = Loc.MainMenu_RookiesDeal.ToUpper(CommonUIController.UserCultereInfo);
                break;
        }
    }

    private void OnEnable()
    {
        UIEventListener.Get(this.BuyNowButton.gameObject).onClick += BuyNowButtonClicked;
        if (this.PremiumProductType == PremiumProductType.MFG_4000_Starter_Pack_V3)
        {
            UIEventListener.Get(ItemTransform.gameObject).onClick += ItemReward_Clicked;
            UIEventListener.Get(ItemTransform.gameObject).onHover += OnHover;
        }

        // Both lookups use dictionary indexers, so the product must be in AllStoreItemInfos and
        // its SKU in the payment product list whenever the panel is enabled.
        _storeItemInfo = LegendaryTeam.Instance.StoreController.AllStoreItemInfos[this.PremiumProductType];
        _skusId = _storeItemInfo.SkusId;
        priceText = LegendaryTeam.Instance.Payment.ProductList[_skusId].price;
        // No currency symbol is added, so the label shows the price string followed by a space.
        this.currencySymbolText = string.Empty;

        PriceLabel.text = string.Format("{0} {1}", priceText, currencySymbolText);

        LT.StoreController.ActivateStoreEvents();

        SetOffers();
    }

    private void OnDisable()
    {
        LT.StoreController.DeactivateStoreEvents();

        UIEventListener.Get(this.BuyNowButton.gameObject).onClick -= BuyNowButtonClicked;
        if (this.PremiumProductType == PremiumProductType.MFG_4000_Starter_Pack_V3)
        {
            UIEventListener.Get(ItemTransform.gameObject).onClick -= ItemReward_Clicked;
            UIEventListener.Get(ItemTransform.gameObject).onHover -= OnHover;
        }
    }

    private void SetOffers()
    {
        foreach (Gift gift in _storeItemInfo.ContentGifts)
        {
            switch (gift.GiftType)
            {
                case GiftTypes.Crystal:
                    // "n0" formats with group separators and no decimals, e.g. 25000 as 25,000 in
                    // an English culture.
                    this.CrystalLabel.text = gift.Amount.ToString("n0");
                    break;
                case GiftTypes.Gold:
                    this.GoldLabel.text = gift.Amount.ToString("n0");
                    break;
                case GiftTypes.Energy:
                    // For energy gifts Amount is a one-based index into InfiniteEnergyHours:
                    // Amount 1 reads element 0.
                    InfiniteEnergyLabel.text = string.Format(Loc.MainMenu_RookiesDeal_InfiniteEnergy, this.LT.GameServerConstants.InfiniteEnergyHours[gift.Amount - 1]);
                    break;
                case GiftTypes.Item:
                    // For item gifts Amount is the item key, used to fetch the item, its localized
                    // name and its icon.
                    this._item = LegendaryTeam.Instance.Items[gift.Amount];
                    ItemLabel.text = LegendaryTeamUtils.GetLocalizedItemName(_item, 0);
                    LegendaryTeamUtils.GetAndSetItemIcon(_item, ref ItemSprite);
                    break;
            }
        }
    }

    private void BuyNowButtonClicked(GameObject go)
    {
        // Ignores clicks routed from any object other than the buy button.
        if (go != this.BuyNowButton.gameObject)
            return;

        LegendaryTeam.Instance.StoreController.PurchaseItem(this._storeItemInfo.SkusId);
    }

    private void ItemReward_Clicked(GameObject go)
    {
        // Closes any open tooltip first, then opens the item tooltip at the item's child sprite
        // only if none is reported open afterward.
        LegendaryTeam.Instance.CommonUIController.CommonItemToolTip.CloseToolTip(true);
        if (!LegendaryTeam.Instance.CommonUIController.CommonItemToolTip.IsToolTipOpened)
        {
            LegendaryTeam.Instance.CommonUIController.CommonItemToolTip.InitializeItemToolTip(_item, this.ItemTransform.GetComponentInChildren<UISprite>().transform, SlotTypes.None, false, true, true);
        }
    }

    private void OnHover(GameObject go, bool isOver)
    {
    }
}
