/*
 * Drives the vault item-upgrade window. On enable it fills the left panel with the selected item's
 * current name, stats and icon, masks the right panel with placeholders, and prices both payment
 * buttons from the item's level. BeginUpgradeAnimation hides the shared close button and starts a
 * coroutine that loops the blacksmith's working animation for five seconds, then plays a success
 * or failure clip chosen by the flag that UpgradeResulted stored. The coroutine then fills the
 * right panel from the item's level at that moment, restores the buttons and reports the outcome
 * to the vault controller, so UpgradeResulted must be called before the five-second wait ends.
 */
using UnityEngine;
using System.Collections;

using LegendaryLibrary.Models.General;
using LegendaryLibrary.Models.General.ItemData;
using LegendaryLibrary.Models.Documents.User;

public class Window_Vault_ItemUpgrade : MonoBehaviour {
	#region FIELDS
    /// <summary>
    /// Spine animation names played on track 1 of the blacksmith: the working loop, the success
    /// clip and the failure clip.
    /// </summary>
    private const string UpgradeItemProcessing = "anm1";
    private const string UpgradeItemDone = "anm2";
    private const string UpgradeItemFail = "anm3";
	public UILabel LeftPanelItemNameLabel;
	public UILabel LeftPanelItemStatArmorLabel;
	public UILabel LeftPanelItemStatHealthLabel;
	public UILabel LeftPanelItemStatAttackLabel;
	public UISprite LeftPanelItemSprite;

    public UILabel RightPanelItemNameLabel;
    public UILabel RightPanelItemStatArmorLabel;
    public UILabel RightPanelItemStatHealthLabel;
    public UILabel RightPanelItemStatAttackLabel;
    public UISprite RightPanelItemSprite;

    public UILabel LeftButtonLabel;
    public UILabel RightButtonLabel;

    public UISlider ProgressSlider;
    public UILabel ProgressingLabel;
	public Transform ButtonProgressExit;
    public Transform ButtonProgressUpgradeAgain;
    public Transform ItemUgradeDefault;
    public Transform ItemUpgradeProgressing; 

    public SkeletonAnimation BlackSmithSpineAnimation;

	private Transform _thumbTransform;
	private VaultController _vaultController;

	/// <summary>
	/// Outcome read only after the coroutine's five-second wait. If UpgradeResulted is not called,
	/// it keeps its last value, which is false at first, so the failure branch plays.
	/// </summary>
	private bool _isUpgradeSuccessful;

    #endregion
	#region UNITY_FUNCTIONS

	void Awake()
    {
        // Cached here because OnEnable uses it, and Awake runs before the first OnEnable.
        _vaultController = LegendaryTeam.Instance.VaultController;
	}
	
	void OnEnable ()
    {
		InitializeItemUpgradeWindow();
    }
	#endregion
	#region UPGRADE_ANIMATION
    public void InitializeItemUpgradeWindow()
    {
        Item currentItem = _vaultController.SelectedItem;
        UserItem currentUserItem;

        // Check if item is from inventory
        if (_vaultController.SelectedInventoryId < 0)
        {
            // A negative inventory id means the item is equipped, so it is looked up in the hero's
            // gear by item type; otherwise the id indexes the hero's inventory.
            currentUserItem = LegendaryTeam.Instance.Heroes[(int)_vaultController.SelectedItem.CharacterType].Gear[_vaultController.SelectedItem.ItemType];
        }
        else
        {
            currentUserItem = LegendaryTeam.Instance.Heroes[(int)_vaultController.SelectedItem.CharacterType].Inventory[_vaultController.SelectedInventoryId];
        }
		
		Stat currentItemStats = LegendaryTeamUtils.CalculateItemStats(currentItem, currentUserItem.Level);



		LeftPanelItemNameLabel.text = LegendaryTeamUtils.GetLocalizedItemName(currentItem, currentUserItem.Level);
		LeftPanelItemStatArmorLabel.text = string.Format("{0:f0}", currentItemStats.Armor);
		// Attack is shown as the floored mean of min and max damage; for example, 10 and 15 give
		// 12.
		LeftPanelItemStatAttackLabel.text = string.Format("{0:f0}", System.Math.Floor((currentItemStats.MaxDamage + currentItemStats.MinDamage) / 2f));
		LeftPanelItemStatHealthLabel.text = string.Format("{0:f0}", currentItemStats.HitPoints);

		LegendaryTeamUtils.GetAndSetItemIcon(currentItem, ref LeftPanelItemSprite);

        // Level 0 gives the base name; the outcome stays hidden as (+?) and ?? until the animation
        // reveals it.
        RightPanelItemNameLabel.text = LegendaryTeamUtils.GetLocalizedItemName(currentItem, 0) + " (+?)";
        RightPanelItemStatArmorLabel.text = "??";
        RightPanelItemStatHealthLabel.text = "??";
        RightPanelItemStatAttackLabel.text = "??";

		LegendaryTeamUtils.GetAndSetItemIcon(currentItem, ref RightPanelItemSprite);

        // Cost grows linearly with the next level: at level 2 with a gold multiplier of 100, the
        // cost is (2+1)*100 = 300. During the UpgradeItem tutorial step the crystal price shows 0.
        LeftButtonLabel.text = ((currentUserItem.Level + 1) * LegendaryTeam.Instance.GameServerConstants.VaultItemUpgradeCostMultiplierGold).ToString();
        RightButtonLabel.text = LegendaryTeam.Instance.CurrentTutorialStep == TutorialSteps.UpgradeItem ? "0" : ((currentUserItem.Level + 1) * LegendaryTeam.Instance.GameServerConstants.VaultItemUpgradeCostMultiplierCrystal).ToString();

		// Both follow-up buttons stay hidden until the coroutine finishes.
		ButtonProgressExit.gameObject.SetActive(false);
        ButtonProgressUpgradeAgain.gameObject.SetActive(false);

        _vaultController.OpenSubChildWindow(true);
    }

    public void UpgradeResulted(bool isSuccessful)
    {
        _isUpgradeSuccessful = isSuccessful;
    }

    public void BeginUpgradeAnimation()
    {
        // The shared close button is hidden while the animation runs, and the coroutine turns it
        // back on at the end.
        LegendaryTeam.Instance.CommonUIController.CloseButton.gameObject.SetActive(false);

        ProgressingLabel.text = Loc.Vault_ItemUpgrade_Upgrade_In_Progress_;
        StartCoroutine("UpgradeAnimation");
    }

	private IEnumerator UpgradeAnimation()
	{
		// Resetting to the setup pose clears any pose left from a previous run before the looping
		// working animation starts on track 1.
		BlackSmithSpineAnimation.skeleton.SetToSetupPose();
		BlackSmithSpineAnimation.state.SetAnimation(1, UpgradeItemProcessing, true);

		yield return new WaitForSeconds(5.0f);

		
		// The item is looked up again after the wait, so the right panel uses whatever level the
		// record holds by then rather than the level shown when the window opened.
		Item currentItem = _vaultController.SelectedItem;
		UserItem currentUserItem;

		// Check if item is from inventory
		if (_vaultController.SelectedInventoryId < 0)
		{
			currentUserItem = LegendaryTeam.Instance.Heroes[(int)_vaultController.SelectedItem.CharacterType].Gear[_vaultController.SelectedItem.ItemType];
		}
		else
		{
			currentUserItem = LegendaryTeam.Instance.Heroes[(int)_vaultController.SelectedItem.CharacterType].Inventory[_vaultController.SelectedInventoryId];
		}
		
		Stat currentItemStat = LegendaryTeamUtils.CalculateItemStats(currentItem, currentUserItem.Level);

		if (_isUpgradeSuccessful)
		{
			BlackSmithSpineAnimation.state.SetAnimation(1, UpgradeItemDone, false);
			// The 0.8-second pause lets the result clip play before the label changes.
			yield return new WaitForSeconds(0.8f);
			ProgressingLabel.text = Loc.Vault_ItemUpgrade_Upgrade_Successful_;
		}
		else
		{
			BlackSmithSpineAnimation.state.SetAnimation(1, UpgradeItemFail, false);
			yield return new WaitForSeconds(0.8f);
			ProgressingLabel.text = Loc.Vault_ItemUpgrade_Upgrade_Failed_;
		}
		
		ProgressingLabel.text = _isUpgradeSuccessful ? Loc.Vault_ItemUpgrade_Upgrade_Successful_ : Loc.Vault_ItemUpgrade_Upgrade_Failed_;



		Stat currentItemStats = LegendaryTeamUtils.CalculateItemStats(_vaultController.SelectedItem, currentUserItem.Level);

		RightPanelItemNameLabel.text = LegendaryTeamUtils.GetLocalizedItemName(_vaultController.SelectedItem, currentUserItem.Level);
		// The n0 format adds group separators, unlike the f0 used on the left panel.
		RightPanelItemStatArmorLabel.text = string.Format("{0:n0}", currentItemStat.Armor);
		RightPanelItemStatAttackLabel.text = string.Format("{0:n0}", Mathf.Floor((currentItemStat.MinDamage + currentItemStats.MaxDamage) / 2f));
		RightPanelItemStatHealthLabel.text = string.Format("{0:n0}", currentItemStat.HitPoints);



		LegendaryTeam.Instance.CommonUIController.CloseButton.gameObject.SetActive(true);

		ButtonProgressExit.gameObject.SetActive(true);
		// Upgrade again is offered only while the level is below 5; exit is shown in every case.
		if (currentUserItem.Level < 5)
		{
			ButtonProgressUpgradeAgain.gameObject.SetActive(true);
		}

		// The add-crystal button's collider and sprite are switched on, so it can be seen and
		// clicked again.
		LegendaryTeam.Instance.CommonUIController.ButtonAddCrystal.GetComponent<BoxCollider>().enabled = true;
		LegendaryTeam.Instance.CommonUIController.ButtonAddCrystal.GetComponent<UISprite>().enabled = true;

		// The controller hears the outcome only after every UI element above has been updated.
		_vaultController.FireItemUpgradeCompleted(_isUpgradeSuccessful);
	}
	#endregion
}
