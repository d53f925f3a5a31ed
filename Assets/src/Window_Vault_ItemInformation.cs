/*
 * Shows the vault's selected item as worn by the active hero: its name, rarity, stats and icon,
 * the hero's stat totals, and a character preview dressed in the hero's gear with the selected
 * item in its slot. Everything is rebuilt in OnEnable from the vault controller's selection and
 * the avatar panel's active hero, so each open reflects the current selection. Preview models are
 * loaded once per character type, cached in a dictionary, hidden on disable and reactivated on
 * later opens. Awake runs before OnEnable and caches the controllers OnEnable reads.
 */
using System;
using System.Collections.Generic;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Models.General.CharacterData;
using LegendaryLibrary.Models.General.ItemData;

using UnityEngine;
using UserItem = LegendaryLibrary.Models.Documents.User.UserItem;
using Item = LegendaryLibrary.Models.General.ItemData.Item;
using Hero = LegendaryLibrary.Models.Documents.User.Hero;

/// <summary>
/// Handles item information window's MonoBehaviours
/// </summary>
public class Window_Vault_ItemInformation : MonoBehaviour
{
    [HideInInspector]
    public UIAtlas Atlas;

    public UILabel ItemNameLabel;
    public UILabel ItemQualityLabel;

    public UILabel ItemStatArmorLabel;
    public UILabel ItemStatHealthLabel;
    public UILabel ItemStatAttackLabel;

    public UILabel CharacterStatArmorLabel;
    public UILabel CharacterStatHealthLabel;
    public UILabel CharacterStatAttackLabel;

    public UISprite SlotIconBack;
    public UISprite SlotIconFront;

    public Button_Vault_Equip EquipButton;
    public Button_ItemUpgrade_OpenUpgrade OpenUpgradeButton;

    public Transform CharacterStandPlace;
    public UISprite ItemSprite;

    private VaultController _vaultController;

    // Character prefabs
    private Dictionary<CharacterTypes, Transform> _instantiatedCharacters;
    /// <summary>
    /// The preview currently shown. OnEnable sets it and OnDisable hides it, so OnDisable needs
    /// OnEnable to have run at least once.
    /// </summary>
    private Transform _character;

    private AvatarPanelController _avatarPanelController;

    /// <summary>
    /// Unlike the comparison window, Equip uses the normal colors here and Upgrade uses green.
    /// </summary>
    void Awake()
    {
        _vaultController = LegendaryTeam.Instance.VaultController;
        _instantiatedCharacters = new Dictionary<CharacterTypes, Transform>();
        _avatarPanelController = LegendaryTeam.Instance.CommonUIController.AvatarPanelController;

        // Colorize equip button
        EquipButton.Sprite.color = CommonUIController.CommonBgNormalColor;
        EquipButton.Label.color = CommonUIController.CommonLabelNormalColor;

        // Colorize upgrade buttons
        OpenUpgradeButton.Sprite.color = CommonUIController.CommonBgGreenColor;
        OpenUpgradeButton.Label.color = CommonUIController.CommonLabelGreenColor;
    }

    void OnEnable()
    {
        // Calculate selected item's stat by item's rarity
        var selectedItem = _vaultController.SelectedItem;
        // The selected item must be one the hero is wearing. Gear is indexed by its type and
        // throws if nothing of that type is worn.
        var selectedUserItem = LegendaryTeam.Instance.Heroes[(int) _vaultController.SelectedItem.CharacterType]
            .Gear[_vaultController.SelectedItem.ItemType];
        // Stats are computed at the worn copy's upgrade level, so the same item shows different
        // numbers at different levels.
        var selectedItemStats = LegendaryTeamUtils.CalculateItemStats(selectedItem, selectedUserItem.Level);

        // Set selected item's label
        ItemNameLabel.text =
            LegendaryTeamUtils.GetLocalizedItemName(selectedItem, selectedUserItem.Level).ToUpper(CommonUIController.EnglishCultereInfo);
        ItemQualityLabel.text = LegendaryTeamUtils.GetItemRarity(selectedItem, false);

        // A rarity name outside these four cases leaves the label color unchanged from the
        // previous open.
        switch (LegendaryTeamUtils.GetRarityName(selectedItem))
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

        ItemStatArmorLabel.text = string.Format("{0:f0}", Mathf.Floor(selectedItemStats.Armor));
        ItemStatHealthLabel.text = string.Format("{0:f0}", Mathf.Floor(selectedItemStats.HitPoints));
        // Attack is the floored midpoint of min and max damage. For example, min 7 and max 10 give
        // 8.
        ItemStatAttackLabel.text = string.Format("{0:f0}", Mathf.Floor((selectedItemStats.MinDamage + selectedItemStats.MaxDamage) / 2));

        LegendaryTeamUtils.GetAndSetItemIcon(selectedItem, ref ItemSprite);
        LegendaryTeamUtils.SlotIconControl(selectedItem, ItemSprite, SlotIconBack, SlotIconFront, Atlas, 15, 13, true);

        var hero = LegendaryTeam.Instance.CommonUIController.AvatarPanelController.ActiveHero;

        //  Character stats
        EquipButton.Label.text = Loc.Vault_Unequip;
        // Combines the active hero's base stats with the items returned for that hero's gear.
        var finalHeroStats = LegendaryTeamUtils.CalculateFinalStats(_avatarPanelController.ActiveHero.CharacterStats,
            LegendaryTeamUtils.GetHeroGearAsList(_avatarPanelController.ActiveHero));

        CharacterStatArmorLabel.text =
             string.Format("{0}", Mathf.Floor(finalHeroStats.Armor).ToString("F0"));
        // Attack comes from the hero's FinalCharacterStats, while armor and health are recomputed
        // from the base stats plus the gear list.
        CharacterStatAttackLabel.text =
            string.Format("{0:f0}", Mathf.Floor((hero.FinalCharacterStats.MinDamage + hero.FinalCharacterStats.MaxDamage) / 2));
        CharacterStatHealthLabel.text =
            string.Format("{0}", Mathf.Floor(finalHeroStats.HitPoints).ToString("F0"));

        // Character

        if (_instantiatedCharacters.ContainsKey(hero.Character.CharacterType))
        {
            // A cached model for this character type is reused and reactivated instead of being
            // loaded again.
            _character = _instantiatedCharacters[hero.Character.CharacterType];
            _character.gameObject.SetActive(true);
        }
        else
        {
            // The prefab path is built from the enum name. A type without a matching prefab makes
            // the cast fail on a null load result.
            _character =
                ((GameObject)
                    Instantiate(
                        Resources.Load("Characters_GUI/" +
                                       _avatarPanelController.ActiveHero.Character.CharacterType.ToString() + "_GUI"))).
                    transform;

            _character.parent = CharacterStandPlace.transform;
            _character.localScale = Vector2.one;
            // The model is lowered by 60 units so it stands on the stand place rather than being
            // centered on it.
            _character.localPosition = new Vector2(0, -60);

            // Add new character in instantiated characters dictionary
            _instantiatedCharacters.Add(hero.Character.CharacterType, _character);
        }
        // Track 1 is reset to a looping "Stand" pose on every open, including for reused models.
        _character.GetComponentInChildren<SkeletonAnimation>().state.SetAnimation(1, "Stand", true);
        // Sets what hero will wear on vault screen
        List<Item> parms = new List<Item>();
        // Builds the preview's gear with the selected item substituted in its slot. For example,
        // if the hero wears a helmet and boots and a helmet is selected, the list holds the
        // selected helmet and the worn boots.
        foreach (KeyValuePair<ItemTypes, UserItem> gearPair in hero.Gear)
        {
            if (gearPair.Key == _vaultController.SelectedItem.ItemType)
            {
                parms.Add(_vaultController.SelectedItem);
            }
            else
            {
                parms.Add(LegendaryTeam.Instance.Items[gearPair.Value.ItemId]);
            }
        }

        // If the slot is empty, the selected item is still added so the preview wears it.
        if (!hero.Gear.ContainsKey(_vaultController.SelectedItem.ItemType))
        {
            parms.Add(_vaultController.SelectedItem);
        }

        // Upgrades unlock only after the given tutorial step and once map 15 has been reached.
        if (LegendaryTeam.Instance.CurrentTutorialStep >=
         TutorialSteps.GoToFirstMissionAndWaitForVictoryScreen &&
     LegendaryTeam.Instance.UserData.MaxAchievedMapId >= 15)
        {
            // When the upgrade button is visible, Equip moves to x = -110 to share the row.
            // Otherwise it is centered at x = 0.
            EquipButton.transform.localPosition = selectedUserItem.Level < 5
                ? new Vector3(-110, EquipButton.transform.localPosition.y)
                : new Vector3(0, EquipButton.transform.localPosition.y);
            // Items at level 5 or above get no upgrade button.
            OpenUpgradeButton.gameObject.SetActive(selectedUserItem.Level < 5);
        }
        else
        {
            OpenUpgradeButton.gameObject.SetActive(false);
            // With the upgrade button hidden, Equip is centered while keeping its current height.
            EquipButton.transform.localPosition = new Vector3(0, EquipButton.transform.localPosition.y, 0);
        }
        // The preview is dressed last, using the list built above, including the selected item
        // added for an empty slot.
        LegendaryTeamUtils.GearCharacter(_character.GetComponentInChildren<SkeletonAnimation>(), parms);
    }

    void OnDisable()
    {
        // Only hides the model; the instance stays in the dictionary for the next open.
        _character.gameObject.SetActive(false);
    }
}
