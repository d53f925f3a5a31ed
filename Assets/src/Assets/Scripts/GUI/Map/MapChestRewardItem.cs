/*
 * Shows the one reward in the active continent chest and lets the player claim it. On enable it
 * reads the claim state of the active chest tier from ContinentRewardController, sets the claim
 * button and status text, then builds the icon and description from the controller's active reward
 * content. PopulateItem picks an icon, and ArrangeRewardIcon hides all five reward sprites before
 * showing only that one. The equip-after-purchase toggle value is copied to the shared controller
 * on enable, on each change and on disable. A click opens or closes the item tooltip, but only for
 * item rewards.
 */
using System;
using LegendaryLibrary.Models.General.RewardData;
using UnityEngine;

namespace Assets.Scripts.GUI.Map
{
    public class MapChestRewardItem : MonoBehaviour
    {
        public UISprite ItemSprite;
        public UISprite GemSprite;
        public UISprite GoldSprite;
        public UISprite CrystalSprite;
        public UISprite EnergySprite;

        public UILabel ItemDescriptionLabel;
        public GameObject ClaimButtonGameObject;

        public UISprite ItemClaimedSprite;

        public GameObject Icon_Slot;
        public UISprite BackgroundFront_Sprite;
        public UISprite BackgroundBack_Sprite;
        public UIAtlas Atlas;

        public UILabel ClaimStatusLabel;
        public UIToggle EquipAfterPurchaseToggle;

        /// <summary>
        /// Set by PopulateItem. OnClick and the toggle's visibility check in OnEnable both read it.
        /// </summary>
        private LegendaryLibrary.Models.General.SocialData.GiftTypes _itemGiftType;
        private CommonUI.Window_Common_ItemToolTip _toolTipWindow;
        private Window_Common_HelperToolTip _helperToolTipWindow;
        /// <summary>
        /// Assigned only for item rewards with a nonzero ItemId, so after a reward of another type
        /// it still holds the earlier item.
        /// </summary>
        private LegendaryLibrary.Models.General.ItemData.Item _currentItem;

        [HideInInspector] public bool IsActive;

        private LegendaryTeam _lt;

        public LegendaryTeam LT
        {
            // Looks up the singleton on first access and reuses the cached reference afterwards.
            get { return _lt ?? (_lt = LegendaryTeam.Instance); }
        }

        /// <summary>
        /// Assigned in OnEnable before PopulateItem reads it, so PopulateItem must not run before
        /// the first enable.
        /// </summary>
        private InGameRewardContent _inGameRewardContent;

        private void InitializeVariables()
        {
            // This runs on every PopulateItem call. In OnEnable that is after the toggle's earlier
            // value has already been copied to the controller.
            EquipAfterPurchaseToggle.value = true;

            _toolTipWindow = LT.CommonUIController.CommonItemToolTip;
            _helperToolTipWindow = LT.CommonUIController.HelperItemToolTip;
        }

        private void OnClick()
        {
            // Non-item rewards have no tooltip, so clicks on them do nothing.
            if (_itemGiftType != LegendaryLibrary.Models.General.SocialData.GiftTypes.Item) return;
            if (!_toolTipWindow.IsToolTipOpened)
            {
                _toolTipWindow.InitializeItemToolTip(_currentItem, gameObject.transform, SlotTypes.None, false, true, true);
            }
            else
            {
                _toolTipWindow.CloseToolTip(false);
            }
        }

        private void OnEnable()
        {
            LT.ContinentRewardController.EquipAfterPurchase = EquipAfterPurchaseToggle.value;

            EventDelegate.Add(EquipAfterPurchaseToggle.onChange, OnToggleChange);

            // The tier enum is cast to an int and used as an index into the list of chest buttons.
            var state = LT.ContinentRewardController.ContinentRewardButtons[(int)LT.ContinentRewardController.ActiveChestContinentRewardTier].ButtonState;

            switch (state)
            {
                case ContinentRewardController.ContinentChestStages.Claimable:
                    ClaimButtonGameObject.SetActive(true);
                    ClaimStatusLabel.text = Loc.ContinentReward_Claimable;
                    break;
                case ContinentRewardController.ContinentChestStages.Claimed:
                    ClaimButtonGameObject.SetActive(false);
                    ClaimStatusLabel.text = Loc.ContinentReward_Claimed;
                    break;
                case ContinentRewardController.ContinentChestStages.Passive:
                    ClaimButtonGameObject.SetActive(false);
                    // This counts the tasks still needed, with five tasks per tier. For tier index
                    // 1 the target is (1+1)*5 = 10. If 7 tasks are done for the selected
                    // difficulty and the current continent, the label shows 3.
                    var quota =
                        ((((int) LT.ContinentRewardController.ActiveChestContinentRewardTier) + 1)*5) -
                        LT.ContinentRewardController.CompletedTaskCountDictionary[LT.MapController.SelectedStageDifficulty]
                            [LT.MapController.CurrentContinent];
                    ClaimStatusLabel.text = string.Format(Loc.ContinentReward_Passive, quota);
                    break;
            }

            // This must come before PopulateItem, which reads _inGameRewardContent.
            _inGameRewardContent = LT.ContinentRewardController.ActiveChestInGameRewardContent;
            
            PopulateItem();

            // This comes after PopulateItem because it needs the gift type set there. The toggle
            // shows only for item rewards that can still be claimed.
            EquipAfterPurchaseToggle.gameObject.SetActive((_itemGiftType == LegendaryLibrary.Models.General.SocialData.GiftTypes.Item) && (state == ContinentRewardController.ContinentChestStages.Claimable));
        }

        /// <summary>
        /// Removing the handler here pairs with the Add in OnEnable, so repeated enables don't
        /// stack handlers. Any open tooltip is closed when the panel hides.
        /// </summary>
        private void OnDisable()
        {
            LT.ContinentRewardController.EquipAfterPurchase = EquipAfterPurchaseToggle.value;

            EventDelegate.Remove(EquipAfterPurchaseToggle.onChange, OnToggleChange);

            if (_toolTipWindow.IsToolTipOpened) _toolTipWindow.CloseToolTip(true);
            if (_helperToolTipWindow.IsToolTipOpened) _helperToolTipWindow.CloseToolTip(true);
        }

        public void PopulateItem()
        {
            InitializeVariables();

            _itemGiftType = _inGameRewardContent.RewardType;

            var amount = _inGameRewardContent.Amount;
            var itemInfoText = string.Empty;

            switch (_itemGiftType)
            {
                case LegendaryLibrary.Models.General.SocialData.GiftTypes.Energy:
                    ArrangeRewardIcon(EnergySprite, LT.YangsChestController.EnergySpriteString);
                    itemInfoText = amount + " " + Loc.Game_Energy;
                    break;
                case LegendaryLibrary.Models.General.SocialData.GiftTypes.Crystal:
                    ArrangeRewardIcon(CrystalSprite, LT.YangsChestController.CrystalSpriteString);
                    itemInfoText = amount + " " + Loc.Game_Crystals;
                    break;
                case LegendaryLibrary.Models.General.SocialData.GiftTypes.Gold:
                    ArrangeRewardIcon(GoldSprite, LT.YangsChestController.GoldSpriteString);
                    itemInfoText = amount + " " + Loc.Game_Golds;
                    break;
                case LegendaryLibrary.Models.General.SocialData.GiftTypes.Gem:
                    // Gem rewards pack the quality level into the hundreds digit. For example, 205
                    // gives quality 2, a count of 5 and the green sprite. A quality outside 1–3
                    // changes only the text and leaves the sprite visibility as it was.
                    var quality = _inGameRewardContent.Amount / 100;
                    amount = _inGameRewardContent.Amount % 100;
                    itemInfoText = amount + " " + Loc.Get("ItemUpgrade_GemName_" + quality);
                    switch (quality)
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
                case LegendaryLibrary.Models.General.SocialData.GiftTypes.Item:
                    // An ItemId of 0 leaves the description empty and the sprite visibility
                    // unchanged.
                    if (_inGameRewardContent.ItemId == 0) break;

                    _currentItem = LegendaryTeam.Instance.Items[_inGameRewardContent.ItemId];
                    // This sets Level to 0 on the object taken from the team's Items lookup, so
                    // the icon, slot frame and name below all use level 0.
                    _currentItem.Level = 0;

                    LegendaryTeamUtils.GetAndSetItemIcon(_currentItem, ref ItemSprite);
                    LegendaryTeamUtils.SlotIconControl(_currentItem, ItemSprite, BackgroundBack_Sprite,
                        BackgroundFront_Sprite, Atlas, 8, 6, false);

                    ArrangeRewardIcon(ItemSprite);

                    itemInfoText = String.Format("{0}", LegendaryTeamUtils.GetLocalizedItemName(_currentItem, _currentItem.Level).ToUpper(CommonUIController.EnglishCultereInfo));
                    break;
                // Battle pass rewards show no icon change and an empty description.
                case LegendaryLibrary.Models.General.SocialData.GiftTypes.BattlePass:
                    break;
            }
            ItemDescriptionLabel.text = itemInfoText;
        }

        public void ArrangeRewardIcon(UISprite rewardSprite, string spriteName = "")
        {
            // If any reward sprite reference is missing, the method returns and no sprite
            // visibility changes.
            if (CrystalSprite == null || GoldSprite == null || GemSprite == null || ItemSprite == null || EnergySprite == null) return;

            CrystalSprite.gameObject.SetActive(false);
            GoldSprite.gameObject.SetActive(false);
            GemSprite.gameObject.SetActive(false);
            ItemSprite.gameObject.SetActive(false);
            EnergySprite.gameObject.SetActive(false);

            rewardSprite.gameObject.SetActive(true);

            // Non-item rewards take their sprite name from the argument and hide the item slot
            // frame. The item sprite was already set by GetAndSetItemIcon, so only the slot is
            // shown for it.
            if (rewardSprite != ItemSprite)
            {
                rewardSprite.spriteName = spriteName;
                Icon_Slot.gameObject.SetActive(false);
            }
            else
            {
                Icon_Slot.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// This keeps the controller's flag matching the toggle while the panel is visible.
        /// </summary>
        private void OnToggleChange()
        {
            LT.ContinentRewardController.EquipAfterPurchase = EquipAfterPurchaseToggle.value;
        }
    }
}
