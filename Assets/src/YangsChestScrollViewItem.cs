/*
 * Shows one entry of the sequential chest reward list and its claim state. PopulateItem finds the
 * entry's position in LT.YangChestRewards and shows the icon and description for its reward type.
 * SetItemStatus then compares that position with the user's last claimed index to mark the entry
 * claimed, claimable, on cooldown or still ahead. A cooldown runs a one-second countdown coroutine
 * that re-evaluates the status when it ends, and ClaimReward forwards a claim to the controller
 * only for the current entry while no countdown runs. ArrangeRewardIcon records the shown sprite
 * and its colour, which ArrangeItemStatus later restores or greys out.
 */
using UnityEngine;
using System.Collections;
using LegendaryLibrary.Models.General.ItemData;
using LegendaryLibrary.Models.General.SocialData;
using LegendaryLibrary.Models.General.RewardData;

public class YangsChestScrollViewItem : MonoBehaviour
{
    public UISprite ItemSprite;
    public UISprite GemSprite;
    public UISprite GoldSprite;
    public UISprite CrystalSprite;
    public UISprite EnergySprite;
    public UILabel ItemDescriptionLabel;
    public UILabel CooldownLabel;
    public GameObject ClaimButtonGameObject;
    public UILabel RewardNumberLabel;
    public UISprite ActiveBackgroundSprite;
    public UISprite PassiveBackgroundSprite;
    public UISprite ItemClaimedSprite;

    private Color _rewardNumberInitialColor;
    private UISprite _rewardSprite;
    private Color _itemInitialColor;
    private Color _passiveColor;
    public GameObject Icon_Slot;
    public UISprite BackgroundFront_Sprite;
    public UISprite BackgroundBack_Sprite;
    public UIAtlas Atlas;

    private GiftTypes _itemGiftType;
    private int _itemIndex;
    /// <summary>
    /// True while the countdown coroutine runs. ClaimReward refuses to claim while it is set, and
    /// the Claimable state clears it.
    /// </summary>
    private bool _isCoroutineStarted;

    private Assets.Scripts.GUI.CommonUI.Window_Common_ItemToolTip _toolTipWindow;
    private Window_Common_HelperToolTip _helperToolTipWindow;
    private Item _currentItem;
    private InGameRewardContent _inGameRewardContent;
    [HideInInspector]
    public bool IsActive;

    private enum ItemStatus
    {
        Claimed = 0,
        OnCooldown = 1,
        Claimable = 2,
        Passive = 3
    }

    private LegendaryTeam _lt;
    public LegendaryTeam LT
    {
        get { return _lt ?? (_lt = LegendaryTeam.Instance); }
    }

    /// <summary>
    /// Sets the tooltip references that OnClick and OnDisable use, so PopulateItem must run before
    /// those.
    /// </summary>
    private void InitializeVariables()
    {
        _isCoroutineStarted = false;
        _toolTipWindow = LT.CommonUIController.CommonItemToolTip;
        _helperToolTipWindow = LT.CommonUIController.HelperItemToolTip;

        // A dark grey with equal channels, used to dim entries that are claimed or not yet
        // reached.
        _passiveColor = new Color(0.215686274509804f, 0.215686274509804f, 0.215686274509804f);
    }

    private void OnClick()
    {
        // Only item rewards have a tooltip; a click toggles it open or closed.
        if (_itemGiftType != GiftTypes.Item)
            return;

        if (!_toolTipWindow.IsToolTipOpened)
            _toolTipWindow.InitializeItemToolTip(_currentItem, transform);
        else
            _toolTipWindow.CloseToolTip();
    }

    private void OnDisable()
    {
        if (_toolTipWindow.IsToolTipOpened)
            _toolTipWindow.CloseToolTip(true);

        if (_helperToolTipWindow.IsToolTipOpened)
            _helperToolTipWindow.CloseToolTip(true);
    }

    /// <summary>
    /// Losing focus stops the countdown by name. Regaining focus recomputes the status, which
    /// starts a fresh countdown from the controller's current elapsed time if the entry is still
    /// cooling down.
    /// </summary>
    private void OnApplicationFocus(bool focusStatus)
    {
        if (focusStatus)
        {
            SetItemStatus();
        }
        else
        {
            StopCoroutine("StartCountdownCoroutine");
        }
    }

    public void PopulateItem(InGameRewardContent inGameRewardContent)
    {
        InitializeVariables();
        _itemIndex = LT.YangChestRewards.IndexOf(inGameRewardContent);
        _inGameRewardContent = inGameRewardContent;
        _itemGiftType = inGameRewardContent.RewardType;
        // The label's colour at populate time is kept so the Claimed and Passive states can
        // restore it.
        _rewardNumberInitialColor = RewardNumberLabel.color;

        int itemAmount = inGameRewardContent.Amount;
        string itemDescription = string.Empty;

        switch (_itemGiftType)
        {
            case GiftTypes.Energy:
                ArrangeRewardIcon(EnergySprite, LT.YangsChestController.EnergySpriteString);
                itemDescription = itemAmount + " " + Loc.Game_Energy;
                break;
            case GiftTypes.Crystal:
                ArrangeRewardIcon(CrystalSprite, LT.YangsChestController.CrystalSpriteString);
                itemDescription = itemAmount + " " + Loc.Game_Crystals;
                break;
            case GiftTypes.Gold:
                ArrangeRewardIcon(GoldSprite, LT.YangsChestController.GoldSpriteString);
                itemDescription = itemAmount + " " + Loc.Game_Golds;
                break;
            case GiftTypes.Gem:
                // Gem rewards pack the gem type into the hundreds and the count below them. An
                // Amount of 205 gives type 2 and 5 gems, with the green sprite and the
                // ItemUpgrade_GemName_2 text. A type outside 1 to 3 calls no icon setup at all.
                int gemType = inGameRewardContent.Amount / 100;
                itemAmount = inGameRewardContent.Amount % 100;
                itemDescription = itemAmount + " " + Loc.Get("ItemUpgrade_GemName_" + gemType);

                switch (gemType)
                {
                    case 1:
                        ArrangeRewardIcon(GemSprite, LT.YangsChestController.YellowCrystalSpriteString);
                        break;
                    case 2:
                        ArrangeRewardIcon(GemSprite, LT.YangsChestController.GreenCrystalSpriteString);
                        break;
                    case 3:
                        ArrangeRewardIcon(GemSprite, LT.YangsChestController.BlueCrystalSpriteString);
                        break;
                }
                break;
            case GiftTypes.Item:
                // The item is looked up by id and its Level set to 0 before the icon, slot frame
                // and localised upper-case name are built from it.
                _currentItem = LegendaryTeam.Instance.Items[inGameRewardContent.ItemId];
                _currentItem.Level = 0;
                LegendaryTeamUtils.GetAndSetItemIcon(_currentItem, ref ItemSprite);

                LegendaryTeamUtils.SlotIconControl(_currentItem, ItemSprite, BackgroundBack_Sprite, BackgroundFront_Sprite, Atlas, 2, 0);
                
                ArrangeRewardIcon(ItemSprite);
                itemDescription = string.Format("{0}", LegendaryTeamUtils.GetLocalizedItemName(_currentItem, _currentItem.Level).ToUpper(CommonUIController.EnglishCultereInfo));
                break;
            // Experience sets no icon, which leaves _rewardSprite null, so the status colouring
            // that follows skips the reward sprite for this type.
            case GiftTypes.Experience:
                break;
        }

        ItemDescriptionLabel.text = itemDescription;
        SetItemStatus();
    }

    public void SetItemStatus()
    {
        // Worked example: with LastClaimedChestIndex 2 the current entry is index 3, indexes 0 to
        // 2 are claimed, and index 4 onward is passive.
        int accountLastChestIndex = LT.UserData.YangChestSlot.LastClaimedChestIndex + 1;

        IsActive = false;

        if (_itemIndex < accountLastChestIndex)
        {
            // Passed Rewards
            ArrangeItemStatus(ItemStatus.Claimed);
        }
        else if (_itemIndex == accountLastChestIndex)
        {
            // Current Reward/Active Reward
            IsActive = true;

            // The first entry (index 0) is claimable at once without a cooldown check and stamps
            // ClaimedAt with the current time. Later entries compare the elapsed time with the
            // controller's cooldown.
            if (_itemIndex != 0)
            {
                var timeDiff = LT.YangsChestController.CalculateTimeDiff();

                if (timeDiff.TotalSeconds >= LT.YangsChestController.CalculateCooldown())
                {
                    // Claimable Reward
                    ArrangeItemStatus(ItemStatus.Claimable);
                }
                else
                {
                    // Ongoing Reward
                    ArrangeItemStatus(ItemStatus.OnCooldown);
                    // Started by name so OnApplicationFocus can stop it with StopCoroutine and the
                    // same string.
                    StartCoroutine("StartCountdownCoroutine", timeDiff);
                }
            }
            else
            {
                // First reward is claimable
                ArrangeItemStatus(ItemStatus.Claimable);
                LT.UserData.YangChestSlot.ClaimedAt = LegendaryTeamUtils.LTDateTimeNow;
            }
        }
        else if (_itemIndex > accountLastChestIndex)
        {
            // Future Rewards.
            ArrangeItemStatus(ItemStatus.Passive);
        }
    }

    /// <summary>
    /// Claimed and Passive use the passive background at normal scale with the icon greyed.
    /// OnCooldown and Claimable use the active background, grow to 1.4 times over one second, and
    /// restore the icon's recorded colour.
    /// </summary>
    private void ArrangeItemStatus(ItemStatus itemStatus)
    {
        switch (itemStatus)
        {
            case ItemStatus.Claimed:
                PassiveBackgroundSprite.gameObject.SetActive(true);
                ActiveBackgroundSprite.gameObject.SetActive(false);
                ItemClaimedSprite.gameObject.SetActive(true);
                ClaimButtonGameObject.gameObject.SetActive(false);
                CooldownLabel.gameObject.SetActive(false);

                RewardNumberLabel.text = (Loc.YangsChest_RewardNumber + " #" + (_itemIndex + 1));
                RewardNumberLabel.effectStyle = UILabel.Effect.Outline;
                RewardNumberLabel.color = _rewardNumberInitialColor;

                LeanTween.scale(gameObject, new Vector3(1f, 1f, 1f), 1f).setEase(LeanTweenType.easeOutQuart);

                if (_rewardSprite != null)
                    _rewardSprite.color = _passiveColor;
                break;
            case ItemStatus.OnCooldown:
                PassiveBackgroundSprite.gameObject.SetActive(false);
                ActiveBackgroundSprite.gameObject.SetActive(true);
                ItemClaimedSprite.gameObject.SetActive(false);
                ClaimButtonGameObject.gameObject.SetActive(false);
                CooldownLabel.gameObject.SetActive(true);

                // The NGUI colour tag colours the text itself, so the label colour is left as it
                // is in the current states.
                RewardNumberLabel.text = string.Format("[{0}]{1}[-]", "D1A73EFF", Loc.YangsChest_NextReward);
                RewardNumberLabel.effectStyle = UILabel.Effect.None;

                LeanTween.scale(gameObject, new Vector3(1.4f, 1.4f, 1f), 1f).setEase(LeanTweenType.easeOutQuart);

                if (_rewardSprite != null)
                    _rewardSprite.color = _itemInitialColor;

                // For item rewards the slot frame sprites are tinted along with the icon.
                if (_rewardSprite == ItemSprite)
                {
                    BackgroundBack_Sprite.color = _itemInitialColor;
                    BackgroundFront_Sprite.color = _itemInitialColor;
                }
                break;
            case ItemStatus.Claimable:
                _isCoroutineStarted = false;
                PassiveBackgroundSprite.gameObject.SetActive(false);
                ActiveBackgroundSprite.gameObject.SetActive(true);
                ItemClaimedSprite.gameObject.SetActive(false);
                ClaimButtonGameObject.gameObject.SetActive(true);
                CooldownLabel.gameObject.SetActive(false);

                RewardNumberLabel.effectStyle = UILabel.Effect.None;
                RewardNumberLabel.text = string.Format("[{0}]{1}[-]", "D1A73EFF", Loc.YangsChest_CurrentReward);

                LeanTween.scale(gameObject, new Vector3(1.4f, 1.4f, 1f), 1f).setEase(LeanTweenType.easeOutQuart);

                if (_rewardSprite != null)
                    _rewardSprite.color = _itemInitialColor;

                if (_rewardSprite == ItemSprite)
                {
                    BackgroundBack_Sprite.color = _itemInitialColor;
                    BackgroundFront_Sprite.color = _itemInitialColor;
                }
                break;
            case ItemStatus.Passive:
                PassiveBackgroundSprite.gameObject.SetActive(true);
                ActiveBackgroundSprite.gameObject.SetActive(false);
                ItemClaimedSprite.gameObject.SetActive(false);
                ClaimButtonGameObject.gameObject.SetActive(false);
                CooldownLabel.gameObject.SetActive(false);

                RewardNumberLabel.text = (Loc.YangsChest_RewardNumber + " #" + (_itemIndex + 1));
                RewardNumberLabel.effectStyle = UILabel.Effect.Outline;
                RewardNumberLabel.color = _rewardNumberInitialColor;

                LeanTween.scale(gameObject, new Vector3(1f, 1f, 1f), 1f).setEase(LeanTweenType.easeOutQuart);

                if (_rewardSprite != null)
                    _rewardSprite.color = _passiveColor;

                // Passive also greys the item slot frame, which the Claimed case leaves untouched.
                if (_rewardSprite == ItemSprite)
                {
                    BackgroundBack_Sprite.color = _passiveColor;
                    BackgroundFront_Sprite.color = _passiveColor;
                }
                break;
        }
    }

    public void ArrangeRewardIcon(UISprite rewardSprite, string spriteName = "")
    {
        // Nothing is changed unless all five reward sprites are assigned.
        if (CrystalSprite == null || GoldSprite == null || GemSprite == null || ItemSprite == null || EnergySprite == null)
            return;

        CrystalSprite.gameObject.SetActive(false);
        GoldSprite.gameObject.SetActive(false);
        GemSprite.gameObject.SetActive(false);
        ItemSprite.gameObject.SetActive(false);
        EnergySprite.gameObject.SetActive(false);
        rewardSprite.gameObject.SetActive(true);

        // The colour is read before any status tint is applied, since PopulateItem calls this
        // before SetItemStatus; later status changes restore it.
        _itemInitialColor = rewardSprite.color;
        _rewardSprite = rewardSprite;
        
        // Non-item icons take their sprite name from the argument and hide the item slot frame.
        // The item icon was already set by GetAndSetItemIcon, so its name is kept and the frame is
        // shown.
        if (rewardSprite != ItemSprite)
        {
            rewardSprite.spriteName = spriteName;
            Icon_Slot.gameObject.SetActive(false);
        }
        else
            Icon_Slot.gameObject.SetActive(true);
    }

    public void ClaimReward()
    {
        // Claims only the current entry (the one after the last claimed) and not while the
        // countdown runs.
        if (_itemIndex == LT.UserData.YangChestSlot.LastClaimedChestIndex + 1 && !_isCoroutineStarted)
        {
            LT.YangsChestController.ClaimYangChestReward(_inGameRewardContent, _itemIndex);
        }
    }

    private IEnumerator StartCountdownCoroutine(System.TimeSpan timeDiff)
    {
        _isCoroutineStarted = true;
        // Remaining seconds are the cooldown minus the whole elapsed seconds. A 3600-second
        // cooldown with 100.7 seconds elapsed starts at 3500, shown as 00:58:20.
        var itemCooldown = LT.YangsChestController.CalculateCooldown() - Mathf.Floor((float)timeDiff.TotalSeconds);

        // The loop runs while the count is 0 or more, so the 00:00:00 label is shown before it
        // finishes.
        while (itemCooldown >= 0)
        {
            var itemCooldownSpan = System.TimeSpan.FromSeconds(itemCooldown);
            CooldownLabel.text = string.Format("{0} {1:00}:{2:00}:{3:00}", Loc.Game_TimeLeft, itemCooldownSpan.Hours, itemCooldownSpan.Minutes, itemCooldownSpan.Seconds);
            yield return new WaitForSeconds(1f);
            itemCooldown--;
        }

        // Once the countdown ends the status is computed again, and the flag is cleared only after
        // that.
        SetItemStatus();

        _isCoroutineStarted = false;
    }
}
