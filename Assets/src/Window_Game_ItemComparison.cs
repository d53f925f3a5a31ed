/*
 * Fills a two-panel comparison each time the window is enabled: the left panel shows the item
 * earned at the end of the stage, and the right panel shows the item selected in the in-game
 * inventory. Stats are armor, hit points and mean damage, floored for display. When an owned item
 * exists, a left stat gets a colored change suffix only if it differs from the owned item's stat
 * by more than one. FetchItem requests the waiting item for the selected inventory slot. On
 * success, the victory screen state is set and this window is closed, and the close handler then
 * also closes the item-show window.
 */
#region

using Assets.Scripts.GUI.Window;
using LegendaryLibrary;
using LegendaryLibrary.Models.Documents.User;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Models.General.CharacterData;
using LegendaryLibrary.Models.General.ItemData;
using UnityEngine;
using WindowController = Assets.Scripts.GUI.Window.WindowController;

#endregion

public class Window_Game_ItemComparison : MonoBehaviour
{
    #region Public Fields

    #region LeftPanel

    public UILabel LeftPanelItemNameLabel;
    public UILabel LeftPanelItemQualityLabel;
    public UILabel LeftPanelStatArmorLabel;
    public UILabel LeftPanelStatHealthLabel;
    public UILabel LeftPanelStatAttackLabel;
    public UISprite LeftPanelItemSprite;
    public UISprite LeftPanelItemCharacterSprite;
    public UISprite LeftPanelSlotIconBack;
    public UISprite LeftPanelSlotIconFront;
    #endregion

    #region RightPanel

    public UILabel RightPanelItemNameLabel;
    public UILabel RightPanelItemQualityLabel;
    public UILabel RightPanelStatArmorLabel;
    public UILabel RightPanelStatHealthLabel;
    public UILabel RightPanelStatAttackLabel;
    public UISprite RightPanelItemSprite;
    public UISprite RightPanelItemCharacterSprite;
    public UISprite RightPanelSlotIconBack;
    public UISprite RightPanelSlotIconFront;

    #endregion

    public UIAtlas Atlas;

    #endregion

    #region Private Fields

    private Item _earnedItem;
    private Item _ownedItem;
    private Stat _ownedItemStats;
    private CharacterTypes _characterType;
    private Window_Game_InGameInventory _inGameInventory;
    /// <summary>
    /// Written only by the fetch callback and read by the close handler to decide whether the
    /// item-show window also closes; reset to false on every enable.
    /// </summary>
    private bool _isSuccessfullyFetched;

    #endregion

    #region Unity Methods

    /// <summary>
    /// Caches the inventory script once; Unity runs Awake before the first OnEnable, so
    /// InitializeItemComparison can read SelectedItem and SelectedInventoryId from it.
    /// </summary>
    private void Awake()
    {
        _inGameInventory = LegendaryTeam.Instance.GameController.InGameInventoryScreenScript;
    }

    private void OnEnable()
    {
        // Subscribed on every enable and removed only inside the handler, when a close for this
        // window's identifier arrives.
        WindowController.WindowClosed += InGameComparision_WindowClosed;
        InitializeItemComparison();
    }

    #endregion

    private void InitializeItemComparison()
    {
        _isSuccessfullyFetched = false;
        _earnedItem = LegendaryTeam.Instance.Items[LegendaryTeam.Instance.GameController.StageFinalItemEarned];
        _ownedItem = _inGameInventory.SelectedItem;

        // The earned item's character type picks the hero whose inventory holds the owned item,
        // and it gives the head sprite for both panels.
        _characterType = _earnedItem.CharacterType;
        // Stays default when nothing is selected; it is read only inside the branches that run
        // when an owned item exists.
        UserItem userItem = default(UserItem);
        if (_ownedItem != null)
        {
            // The owned item's stats are recomputed for its level, while the earned item's base
            // ItemStats are used as they are.
            userItem = LegendaryTeam.Instance.Heroes[(int)_characterType].Inventory[_inGameInventory.SelectedInventoryId];
            _ownedItemStats = LegendaryTeamUtils.CalculateItemStats(_ownedItem, userItem.Level);
        }

        LeftPanelItemNameLabel.text = LegendaryTeamUtils.GetLocalizedItemName(_earnedItem);
        LeftPanelItemQualityLabel.text = LegendaryTeamUtils.GetItemRarity(_earnedItem);

        LegendaryTeamUtils.GetAndSetItemIcon(_earnedItem, ref LeftPanelItemSprite);

        // The sprite name is "head-" followed by the character type's enum name in lower case.
        LeftPanelItemCharacterSprite.spriteName = string.Format("head-{0}", _characterType.ToString().ToLowerInvariant());
        LegendaryTeamUtils.SlotIconControl(_earnedItem, LeftPanelItemSprite, LeftPanelSlotIconBack, LeftPanelSlotIconFront, Atlas);

        // Holds the mean of min and max damage, not the maximum; the f suffix forces float
        // division, so 11 and 20 give 15.5 instead of 15.
        var maxEarnedItemDamage = (_earnedItem.ItemStats.MinDamage + _earnedItem.ItemStats.MaxDamage) / 2f;

        if (_ownedItem != null)
        {
            var maxOwnedItemDamage = (_ownedItemStats.MinDamage + _ownedItemStats.MaxDamage) / 2f;
            RightPanelItemNameLabel.text = LegendaryTeamUtils.GetLocalizedItemName(_ownedItem, userItem.Level);
            RightPanelItemQualityLabel.text = LegendaryTeamUtils.GetItemRarity(_ownedItem);
            // Flooring before the f0 format stops values from rounding up, so 12.7 shows as 12,
            // not 13.
            RightPanelStatArmorLabel.text = string.Format("{0:f0}", Mathf.Floor(_ownedItemStats.Armor));
            RightPanelStatHealthLabel.text = string.Format("{0:f0}", Mathf.Floor(_ownedItemStats.HitPoints));
            RightPanelStatAttackLabel.text = string.Format("{0:f0}", Mathf.Floor(maxOwnedItemDamage));

            LegendaryTeamUtils.GetAndSetItemIcon(_ownedItem, ref RightPanelItemSprite);
            LegendaryTeamUtils.SlotIconControl(_ownedItem, RightPanelItemSprite, RightPanelSlotIconBack, RightPanelSlotIconFront, Atlas);

            RightPanelItemCharacterSprite.spriteName = string.Format("head-{0}", _characterType.ToString().ToLowerInvariant());

            var armorDifference = _earnedItem.ItemStats.Armor - _ownedItemStats.Armor;
            var hpDifference = _earnedItem.ItemStats.HitPoints - _ownedItemStats.HitPoints;
            var attackDifference = maxEarnedItemDamage - maxOwnedItemDamage;

            // A gap within one either way counts as no change: armor 50.5 against 50 shows just
            // "50", while 53 against 50 appends the colored text for +3. The unfloored difference
            // is passed on.
            if (armorDifference > 1 || armorDifference < -1)
            {
                LeftPanelStatArmorLabel.text = string.Format("{0:f0}{1}", Mathf.Floor(_earnedItem.ItemStats.Armor),
                    LegendaryTeamUtils.GetColoredStatChangeText(_earnedItem.ItemStats.Armor - _ownedItemStats.Armor, false, false));
            }
            else
            {
                LeftPanelStatArmorLabel.text = string.Format("{0:f0}", Mathf.Floor(_earnedItem.ItemStats.Armor));
            }

            if (hpDifference > 1 || hpDifference < -1)
            {
                LeftPanelStatHealthLabel.text = string.Format("{0:f0}{1}", Mathf.Floor(_earnedItem.ItemStats.HitPoints),
                    LegendaryTeamUtils.GetColoredStatChangeText(_earnedItem.ItemStats.HitPoints - _ownedItemStats.HitPoints, false, false));
            }
            else
            {
                LeftPanelStatHealthLabel.text = string.Format("{0:f0}", Mathf.Floor(_earnedItem.ItemStats.HitPoints));
            }

            if (attackDifference > 1 || attackDifference < -1)
            {
                LeftPanelStatAttackLabel.text = string.Format("{0:f0}{1}", Mathf.Floor(maxEarnedItemDamage),
                    LegendaryTeamUtils.GetColoredStatChangeText(maxEarnedItemDamage - maxOwnedItemDamage, false, false));
            }
            else
            {
                LeftPanelStatAttackLabel.text = string.Format("{0:f0}", Mathf.Floor(maxEarnedItemDamage));
            }
        }
        else
        {
            // With no owned item, the whole earned value counts as a gain, so it is appended with
            // += to the right labels' existing text. The left stat labels and the right name,
            // quality and sprites are not set in this branch.
            RightPanelStatArmorLabel.text += LegendaryTeamUtils.GetColoredStatChangeText(Mathf.Floor(_earnedItem.ItemStats.Armor), false, false);
            RightPanelStatHealthLabel.text += LegendaryTeamUtils.GetColoredStatChangeText(Mathf.Floor(_earnedItem.ItemStats.HitPoints), false, false);
            RightPanelStatAttackLabel.text += LegendaryTeamUtils.GetColoredStatChangeText(Mathf.Floor(maxEarnedItemDamage), false, false);
        }
    }

    /// <summary>
    /// Subscribes before issuing the request so the completion is received, using the same
    /// inventory slot that the comparison read.
    /// </summary>
    public void FetchItem()
    {
        LegendaryTeam.Instance.Game.FetchWaitingItemCompleted += Game_FetchWaitingItemCompleted;
        LegendaryTeam.Instance.Game.FetchWaitingItem(_inGameInventory.SelectedInventoryId);
    }

    /// <summary>
    /// Unsubscribes first so each FetchItem call is handled once; on failure only the false flag is
    /// stored and the window stays open.
    /// </summary>
    private void Game_FetchWaitingItemCompleted(bool isSuccessfull, int slotId)
    {
        LegendaryTeam.Instance.Game.FetchWaitingItemCompleted -= Game_FetchWaitingItemCompleted;
        _isSuccessfullyFetched = isSuccessfull;

        if (isSuccessfull)
        {
            // Tutorial runs move the victory screen into its tutorial state; otherwise it goes to
            // the equipped-item results.
            LegendaryTeam.Instance.GameController.VictoryScreenScript.VictoryScreenState =
                LegendaryTeam.Instance.GameController.CheckIfIsInTutorialSteps()
                    ? VictoryScreenStates.TutorialState
                    : VictoryScreenStates.EquippedItemResults;
            LegendaryTeam.Instance.GameController.VictoryScreenScript.IsProcessGoingDown = false;

            // The flag is already true here, so when the close handler runs for this window it
            // also closes the item-show window.
            WindowController.Instance.CloseChildWindow(WindowIdentifiers.GameComparision, VisibleResourceBars.Automatic);
        }
    }

    /// <summary>
    /// Ignores closes of other windows. Closing this window without a successful fetch leaves the
    /// item-show window open.
    /// </summary>
    private void InGameComparision_WindowClosed(WindowData windowData)
    {
        if (windowData.WindowIdentifier != WindowIdentifiers.GameComparision) return;

        WindowController.WindowClosed -= InGameComparision_WindowClosed;
        if (_isSuccessfullyFetched)
        {
            WindowController.Instance.CloseChildWindow(WindowIdentifiers.GameShowItem, VisibleResourceBars.Automatic);
        }
    }
}
