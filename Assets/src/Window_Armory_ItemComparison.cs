/*
 * Shows the selected armory item side by side with whatever the same hero currently wears in that
 * slot. Each enable rebuilds both panels from ArmoryController.SelectedItem. The left panel lists
 * the item's stats with colored differences against the equipped item, and the right panel shows
 * the equipped item or a placeholder. The window hides the buy option when the player's PvP league
 * and rank fall short of what the item's level requires, fills the shared left button with a buy
 * or sell price, and keeps the controller's EquipAfterPurchase flag in step with the toggle.
 */
using Assets.Scripts.GUI;
using LegendaryLibrary.Models.Documents.User;
using LegendaryLibrary.Models.General;
using UnityEngine;

public class Window_Armory_ItemComparison : MonoBehaviour
{

	// Inspector acquired
	public UILabel LeftPanelItemNameLabel;
	public UILabel LeftPanelItemQualityLabel;
	public UILabel LeftPanelStatArmorLabel;
	public UILabel LeftPanelStatHealthLabel;
	public UILabel LeftPanelStatAttackLabel;
	public UISprite LeftPanelItemSprite;
	public UISprite LeftPanelItemCharacterSprite;
	public UISprite LeftPanelSlotIconBack;

	public UISprite LeftPanelSlotIconFront;
	public UILabel RightPanelItemNameLabel;
	public UILabel RightPanelItemQualityLabel;
	public UILabel RightPanelStatArmorLabel;
	public UILabel RightPanelStatHealthLabel;
	public UILabel RightPanelStatAttackLabel;
	public UISprite RightPanelItemSprite;
	public UISprite RightPanelItemCharacterSprite;
	public UISprite RightPanelSlotIconBack;

	public UISprite RightPanelSlotIconFront;

	public Transform BuyOptionTransform;

	public UILabel RankRequiredLabel;
	public UIToggle EquipAfterPurchaseToggle;
    public UIAtlas Atlas;
    public Button_Armory_LeftButton LeftButton;
	// Inspector acquired end

    private LegendaryTeam _lt;
    /// <summary>
    /// Resolves the singleton on first access and caches it, so it is usable from Awake onward.
    /// </summary>
    public LegendaryTeam LT 
    {
        get { return _lt ?? (_lt = LegendaryTeam.Instance); }
    }

	private ArmoryController _armoryController;

	/// <summary>
	/// Awake runs before the first OnEnable, so the cached controller is ready there. The toggle
	/// starts checked, and later enables keep whatever the player last chose.
	/// </summary>
	private void Awake()
	{
        _armoryController = LT.ArmoryController;
        EquipAfterPurchaseToggle.value = true;
    }

    /// <summary>
    /// Rank counts down from 25 within each band of 25 levels. Level 30 gives 30 % 25 = 5 and rank
    /// 20, while levels 0 and 25 both give rank 25.
    /// </summary>
    public int CalculateItemRank(int itemLevel)
	{
		return 25 - (itemLevel % 25);
	}

	/// <summary>
	/// Every 25 levels raise the league value by 5. Integer division drops the remainder first:
	/// level 30 gives 30 / 25 = 1, times 5 = 5, and level 60 gives 10. The result is cast through
	/// byte to the enum.
	/// </summary>
	public Leagues CalculateItemLeague(int itemLevel)
	{
		return (Leagues)(byte)(itemLevel / 25 * 5);
	}

	private void OnEnable()
	{
		// The toggle's current value is pushed to the controller first. The handler added here is
		// removed in OnDisable, so repeated enables never stack duplicate subscriptions.
		LT.ArmoryController.EquipAfterPurchase = EquipAfterPurchaseToggle.value;
		EventDelegate.Add(EquipAfterPurchaseToggle.onChange, this.OnToggleChange);

		LeftPanelItemNameLabel.text = LegendaryTeamUtils.GetLocalizedItemName(_armoryController.SelectedItem, 0);
		LeftPanelItemQualityLabel.text = LegendaryTeamUtils.GetItemRarity(_armoryController.SelectedItem);

		// A rarity name outside these four leaves the label color as it was.
		switch (LegendaryTeamUtils.GetRarityName(_armoryController.SelectedItem))
		{
			case "Common":
				LeftPanelItemQualityLabel.color = LegendaryTeam.Instance.VaultController.CommonItemColor;
				break;
			case "Rare":
				LeftPanelItemQualityLabel.color = LegendaryTeam.Instance.VaultController.RareItemColor;
				break;
			case "Epic":
				LeftPanelItemQualityLabel.color = LegendaryTeam.Instance.VaultController.EpicItemColor;
				break;
			case "Legendary":
				LeftPanelItemQualityLabel.color = LegendaryTeam.Instance.VaultController.LegendaryItemColor;
				break;
		}

		LegendaryTeamUtils.GetAndSetItemIcon(_armoryController.SelectedItem, ref LeftPanelItemSprite);

		// The portrait sprite name is "head-" followed by the lowercased character type name.
		LeftPanelItemCharacterSprite.spriteName = string.Format("head-{0}", _armoryController.SelectedItem.CharacterType.ToString().ToLowerInvariant());
        LegendaryTeamUtils.SlotIconControl(_armoryController.SelectedItem, LeftPanelItemSprite, LeftPanelSlotIconBack, LeftPanelSlotIconFront, Atlas, 15, 13, true);

		
		UserItem heroGearedItem = null;
		LegendaryLibrary.Models.General.ItemData.Item gearedItem = null;
		Stat gearedStats = null;
		// Heroes is indexed by the item's character type cast to int, and Gear is keyed by slot
		// type. When that slot is empty, all three locals stay null and the else branch below is
		// taken.
		if (LT.Heroes[(int)_armoryController.SelectedItem.CharacterType].Gear.ContainsKey(_armoryController.SelectedItem.ItemType))
		{
			heroGearedItem = LT.Heroes[(int)_armoryController.SelectedItem.CharacterType].Gear[_armoryController.SelectedItem.ItemType];
			// The equipped item's stats are computed at its owned level, while the left panel uses
			// SelectedItem.ItemStats as stored.
			gearedItem = LT.Items[heroGearedItem.ItemId];
			gearedStats = LegendaryTeamUtils.CalculateItemStats(gearedItem, heroGearedItem.Level);
		}

		// Each damage bound is floored before averaging. Min 10.7 and max 15.2 give 10 + 15 = 25,
		// then 12.5, which the label later floors to 12.
		float leftPanelAttack = (Mathf.Floor(Mathf.Floor(_armoryController.SelectedItem.ItemStats.MinDamage) + Mathf.Floor(_armoryController.SelectedItem.ItemStats.MaxDamage)) / 2);

		Leagues itemLeague = this.CalculateItemLeague(_armoryController.SelectedItem.Level);
		int itemRank = this.CalculateItemRank(_armoryController.SelectedItem.Level);


		// current league is less or rank is more if prev league is not the current
		if ((int)LT.UserData.PvpData.League < (int)itemLeague || ((LT.UserData.PvpData.Rank > itemRank) && (int)LT.UserData.PvpData.League <= (int)itemLeague))
		{
			this.BuyOptionTransform.gameObject.SetActive(false);
			this.RankRequiredLabel.gameObject.SetActive(true);
			this.RankRequiredLabel.text = string.Format(Loc.Armory_ItemComparison_ReachRankXToBuy, itemRank, itemLeague);
		}
		else
		{
			this.BuyOptionTransform.gameObject.SetActive(true);
			this.RankRequiredLabel.gameObject.SetActive(false);
		}

		if (gearedItem != null)
		{
			float rightPanelAttack = (Mathf.Floor(Mathf.Floor(gearedStats.MinDamage) + Mathf.Floor(gearedStats.MaxDamage)) / 2);

			// Differences are taken from unfloored values and then floored. Armor 12.4 against
			// 14.9 shows 12 with a change of Floor(-2.5) = -3.
			LeftPanelStatArmorLabel.text = string.Format(
														"{0:f0} {1}",
														Mathf.Floor(_armoryController.SelectedItem.ItemStats.Armor),
														LegendaryTeamUtils.GetColoredStatChangeText(Mathf.Floor(_armoryController.SelectedItem.ItemStats.Armor - gearedStats.Armor), false));
			LeftPanelStatHealthLabel.text = string.Format(
														"{0:f0} {1}",
														Mathf.Floor(_armoryController.SelectedItem.ItemStats.HitPoints),
														LegendaryTeamUtils.GetColoredStatChangeText(Mathf.Floor(_armoryController.SelectedItem.ItemStats.HitPoints - gearedStats.HitPoints), false));
			LeftPanelStatAttackLabel.text = string.Format(
														"{0:f0} {1}",
														Mathf.Floor(leftPanelAttack),
														LegendaryTeamUtils.GetColoredStatChangeText(Mathf.Floor(leftPanelAttack - rightPanelAttack), false));


			// The equipped item's name uses its owned level, while the left panel name uses level
			// 0.
			RightPanelItemNameLabel.text = LegendaryTeamUtils.GetLocalizedItemName(gearedItem, heroGearedItem.Level);
			RightPanelItemQualityLabel.text = LegendaryTeamUtils.GetItemRarity(gearedItem);

			switch (LegendaryTeamUtils.GetRarityName(gearedItem))
			{
				case "Common":
					RightPanelItemQualityLabel.color = LegendaryTeam.Instance.VaultController.CommonItemColor;
					break;
				case "Rare":
					RightPanelItemQualityLabel.color = LegendaryTeam.Instance.VaultController.RareItemColor;
					break;
				case "Epic":
					RightPanelItemQualityLabel.color = LegendaryTeam.Instance.VaultController.EpicItemColor;
					break;
				case "Legendary":
					RightPanelItemQualityLabel.color = LegendaryTeam.Instance.VaultController.LegendaryItemColor;
					break;
			}

			RightPanelStatArmorLabel.text = string.Format("{0:f0}", Mathf.Floor(gearedStats.Armor));
			RightPanelStatHealthLabel.text = string.Format("{0:f0}", Mathf.Floor(gearedStats.HitPoints));
			RightPanelStatAttackLabel.text = string.Format("{0:f0}", Mathf.Floor(rightPanelAttack));

			LegendaryTeamUtils.GetAndSetItemIcon(gearedItem, ref RightPanelItemSprite);
            LegendaryTeamUtils.SlotIconControl(gearedItem, RightPanelItemSprite, RightPanelSlotIconBack, RightPanelSlotIconFront, Atlas, 15, 13, true);

			// Both portraits use the selected item's character type, because the equipped item
			// belongs to the same hero.
			RightPanelItemCharacterSprite.spriteName = string.Format("head-{0}", _armoryController.SelectedItem.CharacterType.ToString().ToLowerInvariant());
		} 
        else
		{
			// With nothing equipped, each change text shows the full stat value, as if compared
			// against zero.
			LeftPanelStatArmorLabel.text = string.Format("{0:f0} {1}", Mathf.Floor(_armoryController.SelectedItem.ItemStats.Armor), LegendaryTeamUtils.GetColoredStatChangeText(Mathf.Floor(_armoryController.SelectedItem.ItemStats.Armor), false));
			LeftPanelStatHealthLabel.text = string.Format("{0:f0} {1}", Mathf.Floor(_armoryController.SelectedItem.ItemStats.HitPoints), LegendaryTeamUtils.GetColoredStatChangeText(Mathf.Floor(_armoryController.SelectedItem.ItemStats.HitPoints), false));
			LeftPanelStatAttackLabel.text = string.Format("{0:f0} {1}", Mathf.Floor(leftPanelAttack), LegendaryTeamUtils.GetColoredStatChangeText(Mathf.Floor(leftPanelAttack), false));

			ResetRightPanelLabels();
		}

		// Gold is shown when the item has no credit price or when selling. Selling quotes half the
		// gold price using integer division, so 75 becomes 37. Otherwise the credit price is shown
		// with the diamond icon.
		if (_armoryController.SelectedItem.Price.Credit == 0 || !_armoryController.IsBuyOperation)
		{
			int price = _armoryController.SelectedItem.Price.Gold;
			if (!_armoryController.IsBuyOperation)
			{
				price = price / 2;
			}

			this.LeftButton.Label.text = string.Format(_armoryController.IsBuyOperation ? Loc.Armory_Buy_ : Loc.Armory_Sell_, price);
			this.LeftButton.Label.color = LegendaryTeamUtils.GoldColor;
			this.LeftButton.IconSprite.spriteName = "icon-currency-gold";
		}
		else
		{
			this.LeftButton.Label.text = string.Format(Loc.Armory_Buy_, _armoryController.SelectedItem.Price.Credit);
			this.LeftButton.Label.color = LegendaryTeamUtils.CrystalColor;
			this.LeftButton.IconSprite.spriteName = "icon-currency-diamond";
		}
	}

	private void OnDisable()
	{
		// The final toggle state is saved before unsubscribing, so the controller keeps the choice
		// while the window is hidden.
		LT.ArmoryController.EquipAfterPurchase = EquipAfterPurchaseToggle.value;
		EventDelegate.Remove(EquipAfterPurchaseToggle.onChange, this.OnToggleChange);
	}

	private void OnToggleChange()
	{
		LT.ArmoryController.EquipAfterPurchase = EquipAfterPurchaseToggle.value;
    }

	/// <summary>
	/// Fills the right panel for an empty slot with a placeholder name, zero stats and no icon or
	/// slot frame, but still shows the selected hero's portrait.
	/// </summary>
	private void ResetRightPanelLabels()
	{
		RightPanelItemNameLabel.text = Loc.OfflineVictoryScreen_No_Item_;
		RightPanelItemQualityLabel.text = string.Empty;

		RightPanelStatArmorLabel.text = string.Format("{0:f0}", 0);
		RightPanelStatHealthLabel.text = string.Format("{0:f0}", 0);
		RightPanelStatAttackLabel.text = string.Format("{0:f0}", 0);

		RightPanelItemSprite.spriteName = string.Empty;
		RightPanelSlotIconBack.gameObject.SetActive(false);
		RightPanelSlotIconFront.gameObject.SetActive(false);

		RightPanelItemCharacterSprite.spriteName = string.Format("head-{0}", _armoryController.SelectedItem.CharacterType.ToString().ToLowerInvariant());
	}
}
