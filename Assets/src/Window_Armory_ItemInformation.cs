/*
 * Shows a single armory item for buying or selling, depending on ArmoryController.IsBuyOperation.
 * Each enable picks the level to display: a fresh level 0 when buying, or the hero's owned copy
 * when selling. It then computes stats at that level, fills name, rarity, stats and icon, and
 * writes the price and currency onto the left button. The equip-after-purchase toggle is reset to
 * checked every time, and its value reaches the controller only when the window is disabled.
 */
using Assets.Scripts.GUI;
using UnityEngine;

public class Window_Armory_ItemInformation : MonoBehaviour {

	// Inspector acquired
	public UILabel TitleLabel;
	public UILabel ItemNameLabel;
	public UILabel ItemQualityLabel;
	public UILabel StatArmorLabel;
	public UILabel StatHealthLabel;
	public UILabel StatAttackLabel;
	public UISprite ItemSprite;
	public UISprite ItemCharacterSprite;
	public UISprite SlotIconBack;
	public UISprite SlotIconFront;
	public UIToggle EquipAfterPurchaseToggle;
    public Button_Armory_LeftButton LeftButton;
	// Inspector acquired end

	private ArmoryController _armoryController;

	private void Awake()
	{
		_armoryController = LegendaryTeam.Instance.ArmoryController;
	}

	private void OnEnable()
	{
		EquipAfterPurchaseToggle.value = true;

		TitleLabel.text = _armoryController.IsBuyOperation ? Loc.Armory_Buy_Item : Loc.Armory_Sell_Item;

		LegendaryLibrary.Models.General.ItemData.Item item = _armoryController.SelectedItem;
		LegendaryLibrary.Models.Documents.User.UserItem itemLevel;

		if (_armoryController.IsBuyOperation)
		{
			this.EquipAfterPurchaseToggle.gameObject.SetActive(true);
			// Buying shows the catalog item at level 0, built as a temporary UserItem only to
			// carry that level.
			itemLevel = new LegendaryLibrary.Models.Documents.User.UserItem { ItemId = item.ItemId, Level = 0 };
		}
		else
		{
			this.EquipAfterPurchaseToggle.gameObject.SetActive(false);
			// Selling reads the owned copy from the hero matching the item's character type,
			// looked up by SelectedInventoryId, so its level reflects that copy.
			itemLevel = LegendaryTeam.Instance.Heroes[(int)_armoryController.SelectedItem.CharacterType].Inventory[_armoryController.SelectedInventoryId];
		}
		LegendaryLibrary.Models.General.Stat itemStats = LegendaryTeamUtils.CalculateItemStats(item, itemLevel.Level);

		ItemNameLabel.text = LegendaryTeamUtils.GetLocalizedItemName(item, itemLevel.Level);
		ItemQualityLabel.text = LegendaryTeamUtils.GetItemRarity(item);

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

		StatArmorLabel.text = string.Format("{0:f0}", itemStats.Armor);
		StatHealthLabel.text = string.Format("{0:f0}", itemStats.HitPoints);
		// Unlike the comparison window, the average damage is not floored here; f0 formatting only
		// rounds it for display.
		StatAttackLabel.text = string.Format("{0:f0}", (itemStats.MinDamage + itemStats.MaxDamage) / 2);

		LegendaryTeamUtils.GetAndSetItemIcon(item, ref ItemSprite);

		ItemCharacterSprite.spriteName = string.Format("head-{0}", _armoryController.SelectedItem.CharacterType.ToString().ToLowerInvariant());
        LegendaryTeamUtils.SlotIconControl(item, ItemSprite, SlotIconBack, SlotIconFront, null);

		if (_armoryController.SelectedItem.Price.Credit == 0 || !_armoryController.IsBuyOperation)
		{
			int price = _armoryController.SelectedItem.Price.Gold;
			if (!_armoryController.IsBuyOperation)
			{
				// When selling, items whose class value is 1 or more sell for a flat 25 gold.
				// Other items sell for the gold price times the server's SellToBuyPriceCutRatio,
				// floored, so 100 gold at a ratio of 0.5 sells for 50.
				if ((int)_armoryController.SelectedItem.ItemClass >= 1)
				{
					price = 25;
				}
				else
				{
                    price = (int)System.Math.Floor(price * LegendaryTeam.Instance.GameServerConstants.SellToBuyPriceCutRatio); 
				}
			}

			LeftButton.Label.text = string.Format(_armoryController.IsBuyOperation ? Loc.Armory_Buy_ : Loc.Armory_Sell_, price);
			LeftButton.Label.color = LegendaryTeamUtils.GoldColor;
			LeftButton.IconSprite.spriteName = "icon-currency-gold";
		}
		else
		{
			LeftButton.Label.text = string.Format(Loc.Armory_Buy_, _armoryController.SelectedItem.Price.Credit);
			LeftButton.Label.color = LegendaryTeamUtils.CrystalColor;
			LeftButton.IconSprite.spriteName = "icon-currency-diamond";
		}
	}

	private void OnDisable()
	{
		// No onChange handler is registered in this window, so the controller learns the toggle
		// state only when the window closes.
		LegendaryTeam.Instance.ArmoryController.EquipAfterPurchase = EquipAfterPurchaseToggle.value;
	}
}
