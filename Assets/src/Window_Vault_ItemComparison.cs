/*
 * Builds a side-by-side comparison between the item selected in the vault and whatever the active
 * hero wears in that slot. The left panel shows the hero model in its current gear, the equipped
 * item and the hero's current stats. The right panel shows the selected item, the hero's stats
 * after the swap, and a second model wearing the swapped gear. OnEnable does all of this work each
 * time the window opens, and reuses one spawned model per character type on each side through two
 * caches. OnDisable hides both models and unsubscribes. While the window is open,
 * OnInventoryUpdated re-gears both models.
 */
using System;
using System.Collections.Generic;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Models.General.CharacterData;
using LegendaryLibrary.Models.General.ItemData;

using UnityEngine;
using Item = LegendaryLibrary.Models.General.ItemData.Item;
using Hero = LegendaryLibrary.Models.Documents.User.Hero;

public class Window_Vault_ItemComparison : MonoBehaviour
{
    /// <summary>
    /// Set in OnEnable from the active hero's character type. This class never reads it after that.
    /// </summary>
    [HideInInspector]
    public UIAtlas Atlas;

    public UILabel LeftPanelItemNameLabel;
    public UILabel LeftPanelItemQualityLabel;

    public UILabel LeftPanelItemStatArmorLabel;
    public UILabel LeftPanelItemStatHealthLabel;
    public UILabel LeftPanelItemStatAttackLabel;

    public UILabel LeftPanelCharacterStatArmorLabel;
    public UILabel LeftPanelCharacterStatHealthLabel;
    public UILabel LeftPanelCharacterStatAttackLabel;

    public UISprite LeftPanelItemSprite;
    public UISprite LeftPanelSlotIconBack;
    public UISprite LeftPanelSlotIconFront;

    public Transform LeftCharacterStandPlace;

    public UILabel RightPanelItemNameLabel;
    public UILabel RightPanelItemQualityLabel;

    public UILabel RightPanelItemStatArmorLabel;
    public UILabel RightPanelItemStatHealthLabel;
    public UILabel RightPanelItemStatAttackLabel;

    public UILabel RightPanelCharacterStatArmorLabel;
    public UILabel RightPanelCharacterStatHealthLabel;
    public UILabel RightPanelCharacterStatAttackLabel;

    public UISprite RightPanelItemSprite;
    public UISprite RightPanelSlotIconBack;
    public UISprite RightPanelSlotIconFront;

    public Transform RightCharacterStandPlace;

    public Button_Vault_SwapItems SwapButton;
    public Button_Vault_Equip EquipButton;
    public Button_ItemUpgrade_OpenUpgrade OpenUpgradeButton;

    /// <summary>
    /// Cached once in Awake. OnEnable and OnInventoryUpdated read SelectedItem and
    /// SelectedInventoryId from it.
    /// </summary>
    private VaultController _vaultController;

    /// <summary>
    /// The model shown on each side during the current opening. OnDisable deactivates them, so
    /// OnEnable must have assigned them first.
    /// </summary>
    private Transform _leftCharacter;
    private Transform _rightCharacter;

    /// <summary>
    /// Captured in OnEnable. OnInventoryUpdated reads this hero's gear, so it works with the hero
    /// the window was opened for.
    /// </summary>
    private Hero _currentHero;

    /// <summary>
    /// Caches of spawned models, one per side, keyed by character type. Reopening the window for a
    /// type already seen reactivates the stored model instead of loading the prefab again. Nothing
    /// here removes entries or destroys models.
    /// </summary>
    private Dictionary<CharacterTypes, Transform> _leftInstantiatedCharacters;
    private Dictionary<CharacterTypes, Transform> _rightInstantiatedCharacters;                           

    /// <summary>
    /// Awake runs before the first OnEnable, so the caches exist by the time OnEnable reads them.
    /// The button colours are set only once, here.
    /// </summary>
    void Awake()
    {
        _vaultController = LegendaryTeam.Instance.VaultController;
        _leftInstantiatedCharacters = new Dictionary<CharacterTypes, Transform>();
        _rightInstantiatedCharacters = new Dictionary<CharacterTypes, Transform>();

        // Colorize equip button
        EquipButton.Sprite.color = CommonUIController.CommonBgGreenColor;
        EquipButton.Label.color = CommonUIController.CommonLabelGreenColor;

        // Colorize swap buttons
        SwapButton.Sprite.color = CommonUIController.CommonBgGreenColor;
        SwapButton.Label.color = CommonUIController.CommonLabelGreenColor;

        // Colorize upgrade buttons
        OpenUpgradeButton.Sprite.color = CommonUIController.CommonBgNormalColor;
        OpenUpgradeButton.Label.color = CommonUIController.CommonLabelNormalColor;
    }

    void OnEnable()
    {
        // Both action buttons start hidden. Exactly one of them is shown again near the end,
        // depending on whether a comparable item is equipped.
        EquipButton.gameObject.SetActive(false);
        SwapButton.gameObject.SetActive(false);

        _currentHero = LegendaryTeam.Instance.CommonUIController.AvatarPanelController.ActiveHero;
        Atlas =
            LegendaryTeam.Instance.FindAndReturnCharacterAtlas(
                LegendaryTeam.Instance.CommonUIController.AvatarPanelController.ActiveHero.Character.CharacterType);
        List<Item> originalParms = new List<Item>();
        Item selectedItem = _vaultController.SelectedItem;
        // SelectedInventoryId is read as 1-based: an id of 3 reads Inventory[2]. This entry's
        // Level drives the selected item's stats and the upgrade button check.
        var selectedUserItem =
            _currentHero.Inventory[_vaultController.SelectedInventoryId - 1];
        // Stays null unless the hero has a comparable item equipped in the selected item's slot. A
        // null value picks the no-comparison branch and the Equip button.
        Item equippedItem = null;

        // ==========================Setting left panel character data==========================
        // Character modeling
        if (_leftInstantiatedCharacters.ContainsKey(_currentHero.Character.CharacterType))
        {
            // A cached model was deactivated by OnDisable the last time the window closed, so it
            // is turned back on here.
            _leftCharacter = _leftInstantiatedCharacters[_currentHero.Character.CharacterType];
            _leftCharacter.gameObject.SetActive(true);
        }
        else
        {
            // Loads the prefab at "Characters_GUI/" + CharacterType + "_GUI". The new model is
            // parented under the left stand place at unit scale, 60 units below its origin, then
            // stored in the cache.
            _leftCharacter =
                ((GameObject)
                    Instantiate(
                        Resources.Load("Characters_GUI/" +
                                       _currentHero.Character.CharacterType.ToString() + "_GUI"))).
                    transform;

            _leftCharacter.parent = LeftCharacterStandPlace.transform;
            _leftCharacter.localScale = Vector2.one;
            _leftCharacter.localPosition = new Vector2(0, -60);

            // Add new character in instantiated characters dictionary
            _leftInstantiatedCharacters.Add(_currentHero.Character.CharacterType, _leftCharacter);
        }
        // Restarts the looping "Stand" animation on track 1 every time the window opens.
        _leftCharacter.GetComponent<SkeletonAnimation>().state.SetAnimation(1, "Stand", true);

        // Gear Control

        foreach (KeyValuePair<ItemTypes, LegendaryLibrary.Models.Documents.User.UserItem> gearPair in _currentHero.Gear)
        {
            // Fill item list for assigned hero
            originalParms.Add(LegendaryTeam.Instance.Items[gearPair.Value.ItemId]);
        }
        // originalParms holds one Item per slot the hero has gear in, and dresses the left model.
        // The same list is changed later to dress the right model, so the left model must be
        // geared first.
        LegendaryTeamUtils.GearCharacter(_leftCharacter.GetComponent<SkeletonAnimation>(), originalParms);

        // Hero stats are floored and shown as whole numbers. Attack is the floored mean of min and
        // max damage: for example 10 and 15 give 12.5, shown as 12.
        LeftPanelCharacterStatArmorLabel.text =
            string.Format("{0}", Mathf.Floor(_currentHero.FinalCharacterStats.Armor).ToString("F0"));
        LeftPanelCharacterStatAttackLabel.text =
            string.Format("{0}",
                Mathf.Floor((_currentHero.FinalCharacterStats.MinDamage + _currentHero.FinalCharacterStats.MaxDamage) / 2).ToString("F0"));
        LeftPanelCharacterStatHealthLabel.text =
            string.Format("{0}", Mathf.Floor(_currentHero.FinalCharacterStats.HitPoints).ToString("F0"));

        // Initial item data
        ResetLeftPanelLabels();
        // ==============================Selected item stats calculation======================
        var calculateOriginalItemStats = LegendaryTeamUtils.CalculateItemStats(selectedItem, selectedUserItem.Level);
        // Stats for the selected item at its own level, with attack as the floored mean of its min
        // and max damage. Both panels compare against these values below.
        var originalAvarageDmg = Mathf.Floor((calculateOriginalItemStats.MinDamage + calculateOriginalItemStats.MaxDamage) / 2);

        // =========================Setting right panel item data=============================
        RightPanelItemNameLabel.text = LegendaryTeamUtils.GetLocalizedItemName(selectedItem, selectedUserItem.Level).ToUpper(CommonUIController.EnglishCultereInfo);
        RightPanelItemQualityLabel.text = LegendaryTeamUtils.GetItemRarity(selectedItem, false);

        // The quality label colour follows the rarity name. Any name outside these four leaves the
        // colour the label already had.
        switch (LegendaryTeamUtils.GetRarityName(selectedItem))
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
        LegendaryTeamUtils.GetAndSetItemIcon(selectedItem, ref RightPanelItemSprite);
        LegendaryTeamUtils.SlotIconControl(selectedItem, RightPanelItemSprite, RightPanelSlotIconBack, RightPanelSlotIconFront, null,15,13,false);

        // A comparison is made only if the hero has gear in the selected item's slot. With nothing
        // there, the left panel keeps its reset "no item" state.
        if (_currentHero.Gear.ContainsKey(selectedItem.ItemType))
        {
            var id = LegendaryTeam.Instance.Heroes[(int)selectedItem.CharacterType].Gear[selectedItem.ItemType].ItemId;
            equippedItem = LegendaryTeam.Instance.Items[id];

            // An equipped item whose ArmorSetId is 1 is treated as if the slot were empty. Setting
            // equippedItem to null in the else branch sends the code to the no-comparison branch.
            if (equippedItem.ArmorSetId != 1)
            {
                // The equipped item's stats come from the level of the user item in that gear
                // slot.
                var selectedUserItemEquiped = _currentHero.Gear[equippedItem.ItemType];
                var calculateEquippedItemStats = LegendaryTeamUtils.CalculateItemStats(equippedItem, selectedUserItemEquiped.Level);
                var equippedAvarageDmg = Mathf.Floor((calculateEquippedItemStats.MinDamage +
                                                     calculateEquippedItemStats.MaxDamage)/2);

                LeftPanelItemNameLabel.text = LegendaryTeamUtils.GetLocalizedItemName(equippedItem, 0).ToUpper(CommonUIController.EnglishCultereInfo);
                LeftPanelItemQualityLabel.text = LegendaryTeamUtils.GetItemRarity(equippedItem, false);

                switch (LegendaryTeamUtils.GetRarityName(equippedItem))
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

                // The left panel shows the equipped item's own floored stats, with no change
                // markers.
                LeftPanelItemStatArmorLabel.text = string.Format("{0:f0}", Mathf.Floor(calculateEquippedItemStats.Armor));
                LeftPanelItemStatHealthLabel.text = string.Format("{0:f0}", Mathf.Floor(calculateEquippedItemStats.HitPoints));
                LeftPanelItemStatAttackLabel.text = string.Format("{0:f0}", Mathf.Floor(equippedAvarageDmg));

                LegendaryTeamUtils.GetAndSetItemIcon(equippedItem, ref LeftPanelItemSprite);
                LegendaryTeamUtils.SlotIconControl(equippedItem, LeftPanelItemSprite, LeftPanelSlotIconBack, LeftPanelSlotIconFront, null, 15, 13, false);

                // =========Changed stats part=========
                RightPanelItemStatArmorLabel.text =
                       string.Format("{0} {1}",
                           string.Format("{0:f0}", Mathf.Floor(calculateOriginalItemStats.Armor)),
                           LegendaryTeamUtils.GetColoredStatChangeText(
                               Mathf.Floor(calculateOriginalItemStats.Armor - (Mathf.Floor(calculateEquippedItemStats.Armor))), true, true));

                RightPanelItemStatHealthLabel.text =
                    string.Format("{0} {1}",
                        string.Format("{0:f0}", Mathf.Floor(calculateOriginalItemStats.HitPoints)),
                        LegendaryTeamUtils.GetColoredStatChangeText(
                            Mathf.Floor(calculateOriginalItemStats.HitPoints - (Mathf.Floor(calculateEquippedItemStats.HitPoints))), true, true));

                RightPanelItemStatAttackLabel.text =
                    string.Format("{0} {1}",
                        string.Format("{0:f0}", Mathf.Floor(originalAvarageDmg)),
                        LegendaryTeamUtils.GetColoredStatChangeText(
                            Mathf.Floor(originalAvarageDmg - (Mathf.Floor(equippedAvarageDmg))), true, true));


                // The hero's floored stat plus the floored difference between the selected and
                // equipped items, taken as an absolute value. For example, hero armor 100.6 with a
                // difference of 30.7 − 22.4 = 8.3 gives 100 + 8 = 108, followed by the coloured
                // change of 8.
                RightPanelCharacterStatArmorLabel.text =
                    string.Format("{0} {1}",
                        Mathf.Abs(Mathf.Floor(_currentHero.FinalCharacterStats.Armor) + (Mathf.Floor(calculateOriginalItemStats.Armor - calculateEquippedItemStats.Armor))),
                        LegendaryTeamUtils.GetColoredStatChangeText(
                            Mathf.Floor(calculateOriginalItemStats.Armor - calculateEquippedItemStats.Armor), true, true));
                RightPanelCharacterStatAttackLabel.text =
                    string.Format("{0} {1}",
                        Mathf.Abs(Mathf.Floor((_currentHero.FinalCharacterStats.MinDamage + _currentHero.FinalCharacterStats.MaxDamage)/2) + (Mathf.Floor(originalAvarageDmg - equippedAvarageDmg))),
                        LegendaryTeamUtils.GetColoredStatChangeText(
                            Mathf.Floor(originalAvarageDmg - equippedAvarageDmg), true, true));
                RightPanelCharacterStatHealthLabel.text =
                    string.Format("{0} {1}",
                        Mathf.Abs(
                            Mathf.Floor(_currentHero.FinalCharacterStats.HitPoints) +
                            (Mathf.Floor(calculateOriginalItemStats.HitPoints -
                                         calculateEquippedItemStats.HitPoints))),
                        LegendaryTeamUtils.GetColoredStatChangeText(
                            Mathf.Floor(calculateOriginalItemStats.HitPoints - calculateEquippedItemStats.HitPoints), true,
                            true));
            }
            else
            {
                // Clears the equipped item so the no-comparison branch below fills the right panel
                // and the Equip button is shown.
                equippedItem = null;
            }
        }
        
        // First item for equipments
        if (equippedItem == null)
        {
            // With nothing to compare against, the selected item's whole value counts as the
            // change. For example, item armor 30 shows "30" with a change of 30, and hero armor
            // 100 becomes 130 in the character armor row.
            RightPanelItemStatArmorLabel.text =
                string.Format("{0} {1}",
                    string.Format("{0:f0}", Mathf.Floor(calculateOriginalItemStats.Armor)),
                    LegendaryTeamUtils.GetColoredStatChangeText(
                        Mathf.Floor(calculateOriginalItemStats.Armor), true, true));

            RightPanelItemStatHealthLabel.text =
                string.Format("{0} {1}",
                    string.Format("{0:f0}", Mathf.Floor(calculateOriginalItemStats.HitPoints)),
                    LegendaryTeamUtils.GetColoredStatChangeText(
                        Mathf.Floor(calculateOriginalItemStats.HitPoints), true, true));

            RightPanelItemStatAttackLabel.text =
                string.Format("{0} {1}",
                    string.Format("{0:f0}", Mathf.Floor(originalAvarageDmg)),
                    LegendaryTeamUtils.GetColoredStatChangeText(
                        Mathf.Floor(originalAvarageDmg), true, true));

            RightPanelCharacterStatArmorLabel.text =
                string.Format("{0} {1}",
                    Mathf.Abs(Mathf.Floor(_currentHero.FinalCharacterStats.Armor) + Mathf.Floor(calculateOriginalItemStats.Armor)),
                    LegendaryTeamUtils.GetColoredStatChangeText(
                        Mathf.Floor(calculateOriginalItemStats.Armor), true, true));
            RightPanelCharacterStatAttackLabel.text =
                string.Format("{0} {1}",
                    Mathf.Abs(Mathf.Floor((_currentHero.FinalCharacterStats.MinDamage + _currentHero.FinalCharacterStats.MaxDamage) / 2) + Mathf.Floor(originalAvarageDmg)),
                    LegendaryTeamUtils.GetColoredStatChangeText(
                        Mathf.Floor(originalAvarageDmg), true, true));
            RightPanelCharacterStatHealthLabel.text =
                string.Format("{0} {1}",
                    Mathf.Abs(
                        Mathf.Floor(_currentHero.FinalCharacterStats.HitPoints) +
                        Mathf.Floor(calculateOriginalItemStats.HitPoints)),
                    LegendaryTeamUtils.GetColoredStatChangeText(
                        Mathf.Floor(calculateOriginalItemStats.HitPoints), true, true));
        }

        // ==========================Setting right panel character data==========================
        // Character modeling
        if (_rightInstantiatedCharacters.ContainsKey(_currentHero.Character.CharacterType))
        {
            // Same per-type cache as the left side, but it uses its own dictionary, so each side
            // keeps its own model instance.
            _rightCharacter = _rightInstantiatedCharacters[_currentHero.Character.CharacterType];
            _rightCharacter.gameObject.SetActive(true);
        }
        else
        {
            // Same prefab path and placement as the left model, parented under the right stand
            // place.
            _rightCharacter =
                ((GameObject)
                    Instantiate(
                        Resources.Load("Characters_GUI/" +
                                       _currentHero.Character.CharacterType.ToString() + "_GUI"))).
                    transform;

            _rightCharacter.parent = RightCharacterStandPlace.transform;
            _rightCharacter.localScale = Vector2.one;
            _rightCharacter.localPosition = new Vector2(0, -60);

            // Add new character in instantiated characters dictionary
            _rightInstantiatedCharacters.Add(_currentHero.Character.CharacterType, _rightCharacter);
        }
        _rightCharacter.GetComponent<SkeletonAnimation>().state.SetAnimation(1, "Stand", true);

        // Gear Control
        var editedParms = originalParms.Find(i => i.ItemType == selectedItem.ItemType);  
        // Replaces the gear in the selected item's slot. The first item of that type is removed if
        // present, and the selected item is then always added. An empty slot therefore also shows
        // the selected item on the right model.
        if (editedParms != null)
        {
            originalParms.Remove(originalParms.Find(i => i.ItemType == selectedItem.ItemType));
        }
        originalParms.Add(selectedItem);
        
        LegendaryTeamUtils.GearCharacter(_rightCharacter.GetComponent<SkeletonAnimation>(), originalParms);

        // Equip appears when there is no comparable item (an empty slot, or ArmorSetId 1).
        // Otherwise Swap appears.
        if (equippedItem == null)
        {
            EquipButton.gameObject.SetActive(true);
        }
        else
        {
            SwapButton.gameObject.SetActive(true);
        }

        // The upgrade button needs the tutorial to have reached at least
        // GoToFirstMissionAndWaitForVictoryScreen and a MaxAchievedMapId of at least 15. Even then
        // it shows only for item levels below 5: level 4 shows it, level 5 hides it.
        if (LegendaryTeam.Instance.CurrentTutorialStep >=
         TutorialSteps.GoToFirstMissionAndWaitForVictoryScreen &&
     LegendaryTeam.Instance.UserData.MaxAchievedMapId >= 15)
        {
            OpenUpgradeButton.gameObject.SetActive(selectedUserItem.Level < 5);
        }
        else
        {
            OpenUpgradeButton.gameObject.SetActive(false);
        }

        // Subscribed on every enable and removed in OnDisable, so at most one subscription from
        // this window is active at a time.
        LegendaryTeam.Instance.Game.InventoryUpdated += OnInventoryUpdated;
    }

    /// <summary>
    /// The models are only hidden, not destroyed; they stay in the caches for the next opening.
    /// </summary>
    void OnDisable()
    {
        _leftCharacter.gameObject.SetActive(false);
        _rightCharacter.gameObject.SetActive(false);
        LegendaryTeam.Instance.Game.InventoryUpdated -= OnInventoryUpdated;
    }

    /// <summary>
    /// Rebuilds both gear lists from the hero captured at OnEnable. The left model gets the current
    /// gear. The right model gets the same gear with the selected item in its slot. Here the
    /// selected item is added only if the hero already has gear in that slot, because the loop
    /// walks the existing gear.
    /// </summary>
    private void OnInventoryUpdated()
    {
        List<Item> originalParms = new List<Item>();

        foreach (KeyValuePair<ItemTypes, LegendaryLibrary.Models.Documents.User.UserItem> gearPair in _currentHero.Gear)
        {
            originalParms.Add(LegendaryTeam.Instance.Items[gearPair.Value.ItemId]);
        }
        LegendaryTeamUtils.GearCharacter(_leftCharacter.GetComponent<SkeletonAnimation>(), originalParms);

        List<Item> editedParms = new List<Item>();
        foreach (KeyValuePair<ItemTypes, LegendaryLibrary.Models.Documents.User.UserItem> gearPair in _currentHero.Gear)
        {
            if (gearPair.Key == _vaultController.SelectedItem.ItemType)
            {
                editedParms.Add(_vaultController.SelectedItem);
            }
            else
            {
                editedParms.Add(LegendaryTeam.Instance.Items[gearPair.Value.ItemId]);
            }
        }
        LegendaryTeamUtils.GearCharacter(_rightCharacter.GetComponent<SkeletonAnimation>(), editedParms);
    }

    /// <summary>
    /// Puts the left panel into its "no item" state: the localized label, empty quality text, zero
    /// stats, a blank icon and hidden slot icons. OnEnable calls this before the comparison, so
    /// this state stays visible unless a comparable equipped item overwrites it.
    /// </summary>
    private void ResetLeftPanelLabels()
    {
        LeftPanelItemNameLabel.text = Loc.OfflineVictoryScreen_No_Item_;
        LeftPanelItemQualityLabel.text = string.Empty;

        LeftPanelItemStatArmorLabel.text = string.Format("{0:f0}", 0);
        LeftPanelItemStatHealthLabel.text = string.Format("{0:f0}", 0);
        LeftPanelItemStatAttackLabel.text = string.Format("{0:f0}", 0);

        LeftPanelItemSprite.spriteName = string.Empty;

        LeftPanelSlotIconBack.gameObject.SetActive(false);
        LeftPanelSlotIconFront.gameObject.SetActive(false);
    }
}
