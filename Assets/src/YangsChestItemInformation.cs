/*
 * Fills the sell window for the stored chest reward each time it is enabled: name, rarity, rounded
 * stats, icon and a gold sell price on the left button. The item is found through the controller's
 * ToBeSentRewardContent, so a claim must have stored it first.
 */
using Assets.Scripts.GUI.Window;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Models.General.ItemData;
using System;
using UnityEngine;

public class YangsChestItemInformation : MonoBehaviour
{
    #region Variables

    public UILabel TitleLabel;

    public UILabel ItemNameLabel;
    public UILabel ItemQualityLabel;

    public UILabel StatArmorLabel;
    public UILabel StatHealthLabel;
    public UILabel StatAttackLabel;

    public UISprite ItemSprite;

    public UISprite SlotIconBack;
    public UISprite SlotIconFront;

    public Button_YangsChest_LeftButton LeftButton;

    private YangsChestController _yangsChestController;
    #endregion

    #region Unity Functions

    private void Awake()
    {
        // Cached in Awake because OnEnable reads the controller's stored reward on every enable.
        _yangsChestController = LegendaryTeam.Instance.YangsChestController;
    }

    private void OnEnable()
    {
	    TitleLabel.text = Loc.Armory_Sell_Item;
	    var item = LegendaryTeam.Instance.Items[_yangsChestController.ToBeSentRewardContent.ItemId];
	    var itemStat = LegendaryTeamUtils.CalculateItemStats(item, item.Level);
        
        ItemNameLabel.text = LegendaryTeamUtils.GetLocalizedItemName(item, item.Level) ;
	    ItemQualityLabel.text = LegendaryTeamUtils.GetItemRarity(item, false);

	    // Rarity names not listed here leave the label color unchanged.
	    switch (LegendaryTeamUtils.GetRarityName(item))
	    {
		    case "Common":
			    ItemQualityLabel.color = LegendaryTeam.Instance.VaultController.CommonItemColor;
			    break;
		    case "Rare":
			    ItemQualityLabel.color = LegendaryTeam.Instance.VaultController.RareItemColor;
			    break;
		    case "Epic":
			    ItemQualityLabel.color = LegendaryTeam.Instance.VaultController.EpicItemColor;
			    break;
		    case "Legendary":
			    ItemQualityLabel.color = LegendaryTeam.Instance.VaultController.LegendaryItemColor;
			    break;
	    }

	    StatArmorLabel.text = string.Format("{0:f0}", itemStat.Armor);
	    StatHealthLabel.text = string.Format("{0:f0}", itemStat.HitPoints);
	    // Attack is shown as the mean of min and max damage, so 10 and 15 display as 13 after f0
	    // rounding.
	    StatAttackLabel.text = string.Format("{0:f0}", (itemStat.MinDamage + itemStat.MaxDamage) / 2f);

	    LegendaryTeamUtils.GetAndSetItemIcon(item, ref ItemSprite);

		int price = item.Price.Gold;
	    // Non-campaign items always sell for 25 gold. Campaign items take their gold price times
	    // the server ratio, floored: 130 gold at 0.5 gives 65.
	    if (item.ItemClass != ItemClasses.Campaign)
	    {
		    price = 25;
	    }
	    else
	    {
		    price = (int) Math.Floor(price * LegendaryTeam.Instance.GameServerConstants.SellToBuyPriceCutRatio);
	    }

	    LeftButton.Label.text = string.Format(Loc.Armory_Sell_, price);
	    LeftButton.Label.color = LegendaryTeamUtils.GoldColor;
	    LeftButton.IconSprite.spriteName = "icon-currency-gold";
	}

    #endregion
}
