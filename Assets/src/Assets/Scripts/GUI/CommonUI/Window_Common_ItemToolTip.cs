/*
 * Fills in and opens a tooltip that describes one item. The item overload first asks
 * CheckToolTipOpenRequirements whether to stop early. If not, it picks a screen offset and arrow
 * side from the active window, which the slot type may then override. Next it finds the matching
 * hero's worn or stored item, computes the displayed stats, and writes the name, rarity, hero head
 * and stat labels. Last, OpenToolTipForStaticBackground shows the tooltip, so every label is
 * already set when it appears. The int overload only resolves the id through LT.Items and forwards
 * to the item overload.
 */
namespace Assets.Scripts.GUI.CommonUI
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using LegendaryLibrary.Models.General;
    using UnityEngine;
    using ItemData = LegendaryLibrary.Models.General.ItemData;

    /// <summary>
    /// The window_ common_ item tool tip.
    /// </summary>
    public class Window_Common_ItemToolTip : Common_ToolTip
    {
        #region Public Methods and Operators

        #region ItemId

        /// <summary>
        /// Initializes the item tool tip.
        /// </summary>
        /// <param name="itemToShow">
        /// The item to show.
        /// </param>
        /// <param name="container">
        /// The container.
        /// </param>
        /// <param name="slotType">
        /// The slot type.
        /// </param>
        /// <param name="showImmediately">
        /// The show immediately.
        /// </param>
        /// <param name="useTimer">
        /// The use timer.
        /// </param>
        /// <param name="doOpenCloseOperationsWithoutAnim">
        /// The do open close operations without anim.
        /// </param>
        public void InitializeItemToolTip(
            ItemData.Item itemToShow, 
            Transform container, 
            SlotTypes slotType = SlotTypes.None, 
            bool showImmediately = false, 
            bool useTimer = true, 
            bool doOpenCloseOperationsWithoutAnim = false)
        {
            // A true result from the requirement check aborts the whole call. When
            // doOpenCloseOperationsWithoutAnim is true, the check is skipped by short-circuit, so
            // the LT.Items membership test in the override does not run either.
            if (!doOpenCloseOperationsWithoutAnim && this.CheckToolTipOpenRequirements(showImmediately, itemToShow.ItemId))
            {
                return;
            }

            this.CurrenToolTipType = ToolTipTypes.Item;

            LegendaryLibrary.Models.Documents.User.UserItem gearInSlot = null;
            LegendaryLibrary.Models.Documents.User.UserItem gearIPlayerWears = null;
            
            // Multiplies the stat-change values in the no-comparison case. It becomes -1 only for
            // equipment slots, so an equipped item's own stats show as a loss, e.g. attack 12 is
            // shown as a change of -12.
            int positiveOrNegativeNumber = 1;

            Vector3 normalPosition;

            var arrowPosition = ArrowPositionTypes.None;
            
            // Sets the default offset and arrow from the active window. The slot-type switch below
            // may overwrite both, so this value survives only for slot types that don't set their
            // own.
            switch (LT.CurrentWindow)
            {
                case LegendaryTeamWindows.Vault:
                case LegendaryTeamWindows.Armory:
                    {
                        normalPosition = Vector3.left * 0.55f + Vector3.up * 0.35f;
                        break;
                    }

                case LegendaryTeamWindows.Game:
                    {
                        normalPosition = new Vector3(-0.01f, -0.2f);
                        arrowPosition = ArrowPositionTypes.Top;
                        break;
                    }

                case LegendaryTeamWindows.Map:
                    {
                        // Map chest reward and Yang's chest windows sit the tooltip a little
                        // higher, at 0.9 up instead of 0.8.
                        if (Assets.Scripts.GUI.Window.WindowController.Instance.CurrentWindowIdentifier == Assets.Scripts.GUI.Window.WindowIdentifiers.MapChestRewardWindow
                        || Assets.Scripts.GUI.Window.WindowController.Instance.CurrentWindowIdentifier == Assets.Scripts.GUI.Window.WindowIdentifiers.MainMenuYangsChest)
                        {
                            normalPosition = Vector3.up * 0.9f;
                        }
                        else
                        {
                            normalPosition = Vector3.up * 0.8f;
                        }

                        arrowPosition = ArrowPositionTypes.Bottom;
                        break;
                    }

                default:
                    {
                        normalPosition = Vector3.up * 0.85f;
                        arrowPosition = ArrowPositionTypes.Bottom;
                        break;
                    }
            }

            // Chooses which owned items feed the stats: gearInSlot supplies the upgrade level, and
            // gearIPlayerWears is the item compared against. The slot type can also override the
            // placement chosen above.
            switch (slotType)
            {
                case SlotTypes.Equipment:
                    {
                        // Indexes the hero and the gear slot directly with no ContainsKey test, so
                        // an equipment tooltip needs a hero at that index with gear in that slot.
                        // gearIPlayerWears stays null here, which sends the stat display down the
                        // negated branch.
                        gearInSlot = LT.Heroes[(int)itemToShow.CharacterType].Gear[itemToShow.ItemType];

                        positiveOrNegativeNumber = -1;

                        normalPosition = Vector3.right * 0.55f + Vector3.up * 0.35f;
                        arrowPosition = ArrowPositionTypes.Left;

                        break;
                    }

                case SlotTypes.Storage:
                    {
                        if (LT.Heroes[(int)itemToShow.CharacterType].Gear.ContainsKey(itemToShow.ItemType))
                        {
                            gearIPlayerWears = LT.Heroes[(int)itemToShow.CharacterType].Gear[itemToShow.ItemType];
                        }

                        // Looks in the hero's inventory for an entry with the same ItemId. Find
                        // returns null when none matches, and the level then falls back to 0.
                        gearInSlot =
                            LT.Heroes[(int)itemToShow.CharacterType].Inventory.Values.ToList().Find(
                                item => item.ItemId == itemToShow.ItemId);

                        // With the upgrade window open, the tooltip flips to the right side with a
                        // left arrow. Otherwise it keeps the window-based offset and points its
                        // arrow right.
                        if (Assets.Scripts.GUI.Window.WindowController.Instance.IsWindowOpened(Assets.Scripts.GUI.Window.WindowIdentifiers.VaultItemUpgrade))
                        {
                            arrowPosition = ArrowPositionTypes.Left;
                            normalPosition = Vector3.right * 0.55f + Vector3.up * 0.35f;
                        }
                        else
                        {
                            arrowPosition = ArrowPositionTypes.Right;
                        }

                        break;
                    }

                // Store items set no gearInSlot, so their stats are always computed at level 0.
                case SlotTypes.Store:
                    {
                        if (LT.Heroes[(int)itemToShow.CharacterType].Gear.ContainsKey(itemToShow.ItemType))
                        {
                            gearIPlayerWears = LT.Heroes[(int)itemToShow.CharacterType].Gear[itemToShow.ItemType];
                        }

                        normalPosition = Vector3.right * 0.55f + Vector3.up * 0.35f;
                        arrowPosition = ArrowPositionTypes.Left;


                        break;
                    }

                default:
                    {
                        // Unlike the other cases, this one first checks that the hero exists, so
                        // an item for a missing hero just gets no comparison.
                        if (LT.Heroes.ContainsKey((int)itemToShow.CharacterType) &&
                            LT.Heroes[(int)itemToShow.CharacterType].Gear.ContainsKey(itemToShow.ItemType))
                        {
                            gearIPlayerWears = LT.Heroes[(int)itemToShow.CharacterType].Gear[itemToShow.ItemType];
                        }

                        break;
                    }
            }

            // Level comes from the owned copy found above, or 0 when there isn't one.
            Stat statToDisplay = LegendaryTeamUtils.CalculateItemStats(itemToShow, gearInSlot != null ? gearInSlot.Level : 0);

            // Attack is shown as the floored midpoint of the damage range: min 7 and max 10 give
            // 8.5, which becomes 8. Armor and health are floored the same way for the comparison
            // math.
            float centertoShowAttack = (float)Math.Floor((statToDisplay.MinDamage + statToDisplay.MaxDamage) / 2.0f);
            float centerToShowArmor = (float)Math.Floor(statToDisplay.Armor);
            float centerToShowHealth = (float)Math.Floor(statToDisplay.HitPoints);

            this.LabelName.text = LegendaryTeamUtils.GetLocalizedItemName(itemToShow, 0).ToUpper(CultureInfo.InvariantCulture);

            this.LabelDesc.text = LegendaryTeamUtils.GetItemRarity(itemToShow, false);

            // Only these four rarity names set a color. Any other name keeps whatever color
            // LabelDesc already had.
            switch (LegendaryTeamUtils.GetRarityName(itemToShow))
            {
                case "Common":
                    this.LabelDesc.color = LegendaryTeam.Instance.VaultController.CommonItemColor;
                    break;
                case "Rare":
                    this.LabelDesc.color = LegendaryTeam.Instance.VaultController.RareItemColor;
                    break;
                case "Epic":
                    this.LabelDesc.color = LegendaryTeam.Instance.VaultController.EpicItemColor;
                    break;
                case "Legendary":
                    this.LabelDesc.color = LegendaryTeam.Instance.VaultController.LegendaryItemColor;
                    break;
            }

            // Builds the hero icon name from the lowercased enum name, e.g. a value named Warrior
            // gives "head-warrior".
            this.SpriteHero.spriteName = "head-" + itemToShow.CharacterType.ToString().ToLowerInvariant();

            this.LabelAttackStat.text = centertoShowAttack.ToString("f0");
            // These two labels format the raw stat with "f0", which rounds, while the deltas below
            // use floored values. Armor 4.6 shows "5" here but counts as 4 in the delta.
            this.LabelArmorStat.text = statToDisplay.Armor.ToString("f0");
            this.LabelHealthStat.text = statToDisplay.HitPoints.ToString("f0");

            // Display item stats change with currently used one
            if (!Assets.Scripts.GUI.Window.WindowController.Instance.IsWindowOpened(Assets.Scripts.GUI.Window.WindowIdentifiers.VaultItemUpgrade))
            {
                // With nothing to compare against, the item's own values are appended as the
                // change, negated for equipment slots.
                if (gearIPlayerWears == null)
                {
                    this.LabelAttackStat.text += " " + LegendaryTeamUtils.GetColoredStatChangeText(centertoShowAttack*positiveOrNegativeNumber, true, false);
                    this.LabelArmorStat.text += " " + LegendaryTeamUtils.GetColoredStatChangeText(centerToShowArmor * positiveOrNegativeNumber, true, false);
                    this.LabelHealthStat.text += " " + LegendaryTeamUtils.GetColoredStatChangeText(centerToShowHealth * positiveOrNegativeNumber, true, false);
                }
                else
                {
                    // Requires the worn item's id to be present in LT.Items. Its stats use its own
                    // level, so the difference reflects upgrades on both sides.
                    var currentGearToShowStat = LegendaryTeamUtils.CalculateItemStats(LT.Items[gearIPlayerWears.ItemId], gearIPlayerWears.Level);

                    // Example: a new attack of 8 against a worn range of 5 to 6 gives 8 -
                    // floor(5.5) = 3, so the label reads "8" plus the colored change for 3.
                    float attackDeltaValue = centertoShowAttack - Mathf.Floor((currentGearToShowStat.MinDamage + currentGearToShowStat.MaxDamage) / 2.0f);
                    float armorDeltaValue = centerToShowArmor - Mathf.Floor(currentGearToShowStat.Armor);
                    float healthDeltaValue = centerToShowHealth - Mathf.Floor(currentGearToShowStat.HitPoints);

                    this.LabelAttackStat.text += " " + LegendaryTeamUtils.GetColoredStatChangeText(attackDeltaValue, true, false);
                    this.LabelArmorStat.text += " " + LegendaryTeamUtils.GetColoredStatChangeText(armorDeltaValue, true, false);
                    this.LabelHealthStat.text += " " + LegendaryTeamUtils.GetColoredStatChangeText(healthDeltaValue, true, false);
                }
            }

            // Hands the placement, arrow side and timing flags to the base class, which shows the
            // tooltip.
            this.OpenToolTipForStaticBackground(
                container, normalPosition, arrowPosition, showImmediately, useTimer, doOpenCloseOperationsWithoutAnim);
        }

        /// <summary>
        /// Checks the tool tip open requirements.
        /// </summary>
        /// <param name="showImmediately">
        /// The show immediately.
        /// </param>
        /// <param name="itemID">
        /// The item id.
        /// </param>
        /// <returns>
        /// </returns>
        protected override bool CheckToolTipOpenRequirements(bool showImmediately, int itemID)
        {            
            // The base decides first. The override can only add one more reason to stop, never
            // remove one.
            var base_requirements = base.CheckToolTipOpenRequirements(showImmediately, itemID);

            // An id missing from LT.Items also stops the tooltip, since the item data is needed to
            // build it.
            var additional_requirements = !LT.Items.ContainsKey(itemID);            

            // True means the caller returns without opening the tooltip.
            return base_requirements || additional_requirements;
        }

        #endregion

        #region ItemIdString

        /// <summary>
        /// Initializes the item tool tip.
        /// </summary>
        /// <param name="itemID">
        /// The item id.
        /// </param>
        /// <param name="container">
        /// The container.
        /// </param>
        /// <param name="slotType">
        /// The slot type.
        /// </param>
        /// <param name="showImmediately">
        /// The show immediately.
        /// </param>
        /// <param name="useTimer">
        /// The use timer.
        /// </param>
        public void InitializeItemToolTip(
            int itemID, Transform container, SlotTypes slotType = SlotTypes.None, bool showImmediately = false, bool useTimer = true)
        {
            // LT.Items[itemID] is read before the item overload runs its own membership check, so
            // the id must already be present. doOpenCloseOperationsWithoutAnim is passed as false,
            // so the open-requirement check always runs on this path.
            InitializeItemToolTip(LT.Items[itemID], container, slotType, showImmediately, useTimer, false);
        }

        #endregion

        #endregion

        #region Static Fields

        /// <summary>
        /// The yn.
        /// </summary>
        private static Dictionary<string, int> yn;

        #endregion
    }
}
