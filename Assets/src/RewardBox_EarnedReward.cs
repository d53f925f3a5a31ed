/*
 * Fills and recolours one reward slot inside a RewardBox. SetEarnedRewardFeatures reads RewardType
 * and RewardAmount, picks an icon through ArrangeRewardIcon and sets the amount label's text and
 * colour from the reward box screen. For item rewards it also loads the item's icon and backing
 * sprites into ItemObject. ArrangeRewardIcon hides the icons, shows the chosen one and records it
 * as ActiveRewardIcon. DisableUnselectedRewardBoxes greys the slot for boxes that were not picked,
 * and ResetIcons restores white.
 */
using LegendaryLibrary.Models.General.ItemData;
using UnityEngine;

public class RewardBox_EarnedReward : MonoBehaviour
{
    public RewardBox_ItemObject ItemObject;
    public UISprite CrystalIcon;
    public UISprite GoldIcon;
    public UISprite GemIcon;
    public UISprite FreeSpinIcon;
    public UISprite EnergyIcon;
    public UILabel RewardAmountLabel;

    [HideInInspector]
    public UISprite ActiveRewardIcon;
    /// <summary>
    /// RewardAmount is a count for currency types, a packed tier and count for PremiumTickets, and
    /// a key into LegendaryTeam.Instance.Items for Item rewards.
    /// </summary>
    public LegendaryLibrary.Models.General.SocialData.GiftTypes RewardType;
    public int RewardAmount;
    [HideInInspector]
    public RewardBox RewardBox;

    public void SetEarnedRewardFeatures()
    {
        // Returns without changes when any of these references is missing, leaving the slot as it
        // was.
        if (FreeSpinIcon == null || CrystalIcon == null || GoldIcon == null || GemIcon == null || RewardAmountLabel == null)
        {
            return;
        }

        if (RewardAmountLabel != null)
        {
            RewardAmountLabel.gameObject.SetActive(true);
            RewardAmountLabel.text = RewardAmount.ToString();
        }

        switch (RewardType)
        {
            case LegendaryLibrary.Models.General.SocialData.GiftTypes.Energy:

                ArrangeRewardIcon(EnergyIcon);
                RewardAmountLabel.color = LegendaryTeam.Instance.CommonUIController.RewardBoxScreen.EnergyRewardLabelColor;

                break;

            case LegendaryLibrary.Models.General.SocialData.GiftTypes.Gold:

                ArrangeRewardIcon(CrystalIcon);
                RewardAmountLabel.color = LegendaryTeam.Instance.CommonUIController.RewardBoxScreen.GoldRewardLabelColor;

                break;

            case LegendaryLibrary.Models.General.SocialData.GiftTypes.RegularCurrency:

                ArrangeRewardIcon(GoldIcon);
                RewardAmountLabel.color = LegendaryTeam.Instance.CommonUIController.RewardBoxScreen.GoldRewardLabelColor;

                break;

            case LegendaryLibrary.Models.General.SocialData.GiftTypes.PremiumTickets:

                // Tier and count share one number: 205 gives tier 2, the GreenCrystal gem sprite,
                // and a label of 5. A tier outside 1 to 3 arranges no icon at all.
                var rewardAmount = RewardAmount / 100;
                var ticketAmount = RewardAmount % 100;

                RewardAmountLabel.color = LegendaryTeam.Instance.CommonUIController.RewardBoxScreen.OtherRewardLabelColor;
                RewardAmountLabel.text = ticketAmount.ToString();

                switch (rewardAmount)
                {
                    case 1:
                        ArrangeRewardIcon(GemIcon, "YellowCrystal");
                        break;
                    case 2:
                        ArrangeRewardIcon(GemIcon, "GreenCrystal");
                        break;
                    case 3:
                        ArrangeRewardIcon(GemIcon, "BlueCrystal");
                        break;
                }

                break;

            case LegendaryLibrary.Models.General.SocialData.GiftTypes.Item:

                // Here RewardAmount selects the item rather than a quantity, which is why the
                // amount label is hidden below.
                Item currentItem = LegendaryTeam.Instance.Items[RewardAmount];
                ItemObject.CurrentItem = currentItem;

                LegendaryTeamUtils.GetAndSetItemIcon(currentItem, ref ItemObject.SpriteItem);
                LegendaryTeamUtils.SlotIconControl(currentItem, ItemObject.SpriteItem, ItemObject.BackgroundBack_Sprite, ItemObject.BackgroundFront_Sprite, ItemObject.Atlas, 15, 13, false);
                ArrangeRewardIcon(ItemObject.SpriteItem, isRewardItem: true);
                ItemObject.SpriteItem.MakePixelPerfect();
                RewardAmountLabel.gameObject.SetActive(false);

                break;
        }
    }

    public void ArrangeRewardIcon(UISprite rewardIcon, string spriteName = "", bool isRewardItem = false)
    {
        if (FreeSpinIcon == null || CrystalIcon == null || GoldIcon == null || GemIcon == null || RewardAmountLabel == null || ItemObject.SpriteItem == null)
        {
            return;
        }

        FreeSpinIcon.gameObject.SetActive(false);
        CrystalIcon.gameObject.SetActive(false);
        // All icons, the chosen one included, are hidden first so the previous reward's icon does
        // not stay visible.
        rewardIcon.gameObject.SetActive(false);
        GoldIcon.gameObject.SetActive(false);
        GemIcon.gameObject.SetActive(false);
        ItemObject.gameObject.SetActive(false);
        EnergyIcon.gameObject.SetActive(false);

        if (isRewardItem)
        {
            ItemObject.gameObject.SetActive(true);
            rewardIcon.gameObject.SetActive(true);
            // On the item path the atlas and sprite name are copied onto ItemObject.SpriteItem and
            // any grey tint is cleared to white; spriteName is not applied here.
            ItemObject.SpriteItem.atlas = rewardIcon.atlas;
            ItemObject.SpriteItem.spriteName = rewardIcon.spriteName;
            ItemObject.SpriteItem.color = Color.white;
            ActiveRewardIcon = rewardIcon;
            return;
        }
        
        rewardIcon.gameObject.SetActive(true);
        ActiveRewardIcon = rewardIcon;

        // An empty spriteName, the default, keeps the icon's current sprite; the gem tiers pass a
        // name to swap it.
        if (!string.IsNullOrEmpty(spriteName))
        {
            rewardIcon.spriteName = spriteName;
        }
    }

    public void DisableUnselectedRewardBoxes()
    {
        // Tints the label and every icon with the screen's UnSelectedColor; the colour is read
        // before the null check.
        Color unSelectedColor = LegendaryTeam.Instance.CommonUIController.RewardBoxScreen.UnSelectedColor;

        if (FreeSpinIcon == null || CrystalIcon == null || GoldIcon == null || GemIcon == null || RewardAmountLabel == null || ItemObject.SpriteItem == null)
        {
            return;
        }

        RewardAmountLabel.color = unSelectedColor;
        FreeSpinIcon.color = unSelectedColor;
        CrystalIcon.color = unSelectedColor;
        GoldIcon.color = unSelectedColor;
        GemIcon.color = unSelectedColor;
        ItemObject.SpriteItem.color = unSelectedColor;
        EnergyIcon.color = unSelectedColor;
    }

    public void ResetIcons()
    {
        // Reverses DisableUnselectedRewardBoxes by setting the same label and icons back to white.
        if (FreeSpinIcon == null || CrystalIcon == null || GoldIcon == null || GemIcon == null || RewardAmountLabel == null)
        {
            return;
        }

        RewardAmountLabel.color = Color.white;

        FreeSpinIcon.color = Color.white;
        CrystalIcon.color = Color.white;
        GoldIcon.color = Color.white;
        GemIcon.color = Color.white;
        ItemObject.SpriteItem.color = Color.white;
        EnergyIcon.color = Color.white;
    }
}
