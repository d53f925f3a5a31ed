/*
 * Runs the vault screen. On enable it subscribes to inventory-system, avatar-panel, game and
 * connection events, turns off every character's collider, places the active hero on a stand, and
 * fills the vault slots from that hero's Inventory and Gear dictionaries. A slot press opens an
 * info or comparison window, or, when MouseRightButtonClicked is set, moves the item between gear
 * and inventory through LT.Game. The game's InventoryUpdated event then re-dresses the Spine
 * skeleton if equipment changed, saves hero data, and refreshes the stats and slots. Inventory
 * expansion is a chain: the button shows a gold-or-crystal dialog, the chosen payment calls
 * LT.Game.ExpandInventory, and the completion handler adds slots and waits for the currency
 * animation. _isEquipmentChanged links the equip paths to OnInventoryUpdated, and _isAnimWorking
 * keeps two expansions from overlapping.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.ConnectionHelper;
using Assets.Scripts.GUI.Vault.Upgrade;
using Assets.Scripts.GUI.Window;
using LegendaryLibrary.Models.Documents.User;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Models.General.ItemData;
using UnityEngine;

public class VaultController : MonoBehaviour
{
    #region Properties

    #region Inspector

    /// <summary>
    /// The armor, attack and health labels hold plain numbers, except while a drag is in progress,
    /// when OnSlotDragStarted appends a colored change to them.
    /// </summary>
    public UILabel StatArmorLabel;

    public UILabel StatAttackLabel;

    public UILabel StatHealthLabel;

    public UILabel CharacterLevelLabel;
    
    /// <summary>
    /// The gold and crystal labels show the expansion fees that ReloadExpandPrice calculates from
    /// the current inventory size.
    /// </summary>
    public UILabel ExpandInventoryGoldLabel;

    public UILabel ExpandInventoryCrystalLabel;

    public UILabel InventoryTitleLabel;

    public UIScrollBar InventoryScrollBar;

    public Transform InventorySlotsContainer;

    public Transform CharacterStandPlace;

    public Transform GoToArmoryButton;

    public Transform ExpandInventoryButton;

    /// <summary>
    /// Item upgrades are forwarded to this window by UpgradeItem and UpgradeAgain.
    /// </summary>
    public Window_Vault_ItemUpgrade ItemUpgrade;

    public Window_Vault_UpgradeItemInventory UpgradeItemInventory;

    public Color CommonItemColor;

    public Color RareItemColor;

    public Color EpicItemColor;

    public Color LegendaryItemColor;

    #endregion

    #region Public

    /// <summary>
    /// The setter reads value.ItemInfo, so only a non-null slot may be assigned. SelectedItem keeps
    /// that item even after the slot's ItemInfo is later cleared, and SwapItems relies on this.
    /// </summary>
    public InventorySystemDragDropSlot SelectedSlot
    {
        get
        {
            return _selectedSlot;
        }
        set
        {
            _selectedSlot = value;
            SelectedItem = _selectedSlot.ItemInfo;
        }
    }

    /// <summary>
    /// Caches LegendaryTeam.Instance on first read. If Instance is still null then, ?? re-evaluates
    /// it on the next read.
    /// </summary>
    public LegendaryTeam LT
    {
        get
        {
            return _lt ?? (_lt = LegendaryTeam.Instance);
        }
    }

    public Item SelectedItem { get; set; }

    /// <summary>
    /// Slot ID as reported by the inventory system. Inventory dictionary keys are one lower, so ID
    /// 4 addresses key 3.
    /// </summary>
    public int SelectedInventoryId { get; set; }

    public bool DisableVaultOperations { get; set; }

    /// <summary>
    /// Read in OnSlotPressed to choose between moving the item directly and opening an info window.
    /// </summary>
    public bool MouseRightButtonClicked { get; set; }

    /// <summary>
    /// The setter caches the character's SpineAnimation for OnInventoryUpdated, so only a non-null
    /// character may be assigned. The getter is null until InitializeSlots first runs.
    /// </summary>
    public CharacterBehaviour CurrentCharacter
    {
        get
        {
            return _currentCharacter;
        }
        set
        {
            _currentCharacter = value;
            _currentBoneAnimation = _currentCharacter.SpineAnimation;
        }
    }

    #endregion

    #region Private

    private InventorySystemDragDropSlot _selectedSlot;

    private LegendaryTeam _lt;

    private SkeletonAnimation _currentBoneAnimation;

    /// <summary>
    /// Set by OnEquipmentSlotChanged, SwapItems and EquipUnequipItem. OnInventoryUpdated consumes
    /// and clears it, re-gearing the skeleton only when it is set.
    /// </summary>
    private bool _isEquipmentChanged;

    private CharacterBehaviour _currentCharacter;

    /// <summary>
    /// Payment chosen in the expand dialog. The failure branch of OnExpandInventoryCompleted uses
    /// it to pick the warning.
    /// </summary>
    private PaymentTypes _currentSelectedPaymentType;

    /// <summary>
    /// True from a payment choice until ExpandInventoryOperations runs after the currency
    /// animation, or until the expansion fails. While it is true, further payment choices are
    /// ignored.
    /// </summary>
    private bool _isAnimWorking;

    #endregion

    #endregion

    #region Unity Methods

    /// <summary>
    /// Creates the slot objects once. OnEnable then adds and removes slots under the same container
    /// on every opening.
    /// </summary>
    private void Awake()
    {
        LT.InventorySystemRoot.InstantiateInventorySlots(InventorySlotsContainer);
    }

    private void OnEnable()
    {
        AvatarPanelController.ActiveHeroChanged += ActiveHeroChanged;
        
        LT.Game.InventoryUpdated += OnInventoryUpdated;
        InventorySystemRoot.SlotPressed += OnSlotPressed;   // Does not support drag&drop but does support right click.
        InventorySystemRoot.SlotReleased += OnSlotReleased;
        InventorySystemRoot.SlotDragStarted += OnSlotDragStarted;
        InventorySystemRoot.EquipmentSlotChanged += OnEquipmentSlotChanged;
        InventorySystemRoot.ExpandInventoryButtonPressed += OnExpandInventoryButtonPressed;

        ConnectionHelper.BadConnectionOccured += ConnectionHelper_BadConnectionOccured;

        // The expand button shows only while the user's slot count is below the server maximum.
        ExpandInventoryButton.gameObject.SetActive(LT.UserData.MaximumInventorySlotSize < LT.GameServerConstants.MaxNbOfInventorySlots);
        // Tutorial steps are compared by order, so the Armory button appears from
        // ArmoryIntroductionStart onward.
        GoToArmoryButton.gameObject.SetActive(LT.CurrentTutorialStep >= TutorialSteps.ArmoryIntroductionStart);
        LT.CommonUIController.AvatarPanelController.gameObject.SetActive(true);
        LT.CommonUIController.AvatarPanelController.MarkSelectedHero = true;

        LT.CommonUIController.BackButton.SetActive(true);
        LT.CommonUIController.Background.SetActive(true);

        // Character colliders stay off while the vault is open. OnDisable turns them back on.
        foreach (var character in LT.Characters)
        {
            character.Value.gameObject.GetComponent<Collider>().enabled = false;
        }

        // Activate avatar change button only when more team members exist.
        if (LT.Heroes.Count > LT.HeroesOnParty.Count)
        {
            LT.CommonUIController.AvatarPanelController.ChangeAvatarButton.gameObject.SetActive(true);
        }

        // Slots and hero are filled before the price labels and slot count are adjusted.
        InitializeSlots();
        ReloadExpandPrice();
        LT.InventorySystemRoot.AddInventorySlots(InventorySlotsContainer);
        LT.InventorySystemRoot.RemoveUnnecessarySlots(InventorySlotsContainer);
        // Records the balances as the common UI's previous values. ExpandInventory and
        // OnExpandInventoryCompleted refresh them again around a purchase.
        LT.CommonUIController.PreviousCrystal = LT.UserData.Crystal;
        LT.CommonUIController.PreviousGold = LT.UserData.Gold;

        LT.DoAfterFixedUpdate(() => // Delay next operation one fixed update to ensure proper positioning.
        {
            InventorySlotsContainer.GetComponent<UIGrid>().repositionNow = true;
            InventorySlotsContainer.parent.transform.GetComponent<UIScrollView>().ResetPosition();
        });
    }

    /// <summary>
    /// Mirrors OnEnable. The InventorySystemRoot and AvatarPanelController events are static, so
    /// each handler must be removed here, or the delegates keep pointing at this disabled object.
    /// </summary>
    private void OnDisable()
    {
        foreach (var character in LT.Characters)
        {
            character.Value.gameObject.GetComponent<Collider>().enabled = true;
        }

        AvatarPanelController.ActiveHeroChanged -= ActiveHeroChanged;

        LT.Game.InventoryUpdated -= OnInventoryUpdated;
        InventorySystemRoot.SlotPressed -= OnSlotPressed;
        InventorySystemRoot.SlotReleased -= OnSlotReleased;
        InventorySystemRoot.SlotDragStarted -= OnSlotDragStarted;
        InventorySystemRoot.EquipmentSlotChanged -= OnEquipmentSlotChanged;
        InventorySystemRoot.ExpandInventoryButtonPressed -= OnExpandInventoryButtonPressed;

        ConnectionHelper.BadConnectionOccured -= ConnectionHelper_BadConnectionOccured;

        LT.CommonUIController.BackButton.SetActive(false);
        LT.CommonUIController.Background.SetActive(false);
        LT.CommonUIController.AvatarPanelController.MarkSelectedHero = false;
        
        LT.CommonUIController.AvatarPanelController.gameObject.SetActive(false);
        LT.CommonUIController.AvatarPanelController.ChangeAvatarButton.gameObject.SetActive(false);
        
        // Returns the displayed hero to the scene root, hidden and at default scale, before the
        // information screen is closed.
        ResetCharacterTransform();
        LT.InformationScreenController.CloseInformationScreen(true);

        // A drag still running when the vault closes is finished at whatever UICamera hovers over,
        // so it does not stay open.
        if (LT.InventorySystemRoot.IsDragInProcess && InventorySystemRoot.CurrentSelectedSlot != null)
        {
            InventorySystemRoot.CurrentSelectedSlot.OnDragDropRelease(UICamera.hoveredObject);
        }
    }

    /// <summary>
    /// Finishes a running drag in the same way as OnDisable when the connection helper reports a
    /// bad connection.
    /// </summary>
    void ConnectionHelper_BadConnectionOccured()
    {
        if (LT.InventorySystemRoot.IsDragInProcess && InventorySystemRoot.CurrentSelectedSlot != null)
        {
            InventorySystemRoot.CurrentSelectedSlot.OnDragDropRelease(UICamera.hoveredObject);
        }
    }

    /// <summary>
    /// Switching heroes rebuilds the whole display. InitializeSlots first sends the previous
    /// character back.
    /// </summary>
    private void ActiveHeroChanged()
    {
        InitializeSlots();
    }

    /// <summary>
    /// Stores the pressed slot. Through the SelectedSlot setter this also sets SelectedItem, which
    /// every later step reads.
    /// </summary>
    private void OnSlotPressed(int id, SlotTypes slotType, InventorySystemDragDropSlot pressedSlot)
    {
        SelectedInventoryId = id;
        SelectedSlot = pressedSlot;

        if (MouseRightButtonClicked)
        {
            // LT.Heroes is indexed by the item's character type. Unequipping is refused when that
            // hero's inventory is already full, e.g. 12 items with a maximum of 12.
            if (LT.Heroes[(int)SelectedItem.CharacterType].Inventory.Count >= LT.UserData.MaximumInventorySlotSize && slotType == SlotTypes.Equipment)
            {
                LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, Loc.InformationScreen_HeroInventoryFull, 0, 0, string.Empty, true, string.Empty, string.Empty, InformationScreenButtons.None);
                return;
            }
            // SwapItems may return without changes in the Game_Finish state at map 15. The tooltip
            // close and the tutorial step below still run.
            SwapItems();

            if (LT.CommonUIController.CommonItemToolTip.IsToolTipOpened)
            {
                LT.CommonUIController.CommonItemToolTip.CloseToolTip(true);
            }

            if (LT.CurrentTutorialStep == TutorialSteps.TakeArmorIntroEnd)
            {
                LT.TutorialController.ProceedToNextStep();
            }
        }
        else
        {
            // Items in storage open the comparison window; equipped items open the plain info
            // window.
            WindowController.Instance.OpenChildWindow(slotType == SlotTypes.Storage ? WindowIdentifiers.VaultItemComparison : WindowIdentifiers.VaultItemInfo, false, true, VisibleResourceBars.Current);
        }
    }

    /// <summary>
    /// Only marks the change. The skeleton is re-dressed later, when the game raises
    /// InventoryUpdated.
    /// </summary>
    private void OnEquipmentSlotChanged(InventorySystemDragDropSlot dragged, InventorySystemDragDropSlot target)
    {
        _isEquipmentChanged = true;
    }

    /// <summary>
    /// Handler for the game's InventoryUpdated event. It re-dresses the cached skeleton from the
    /// active hero's gear, saves, closes the child window, then refreshes stats and slots if the
    /// vault is still active. The skeleton belongs to CurrentCharacter, which InitializeSlots sets
    /// to the active hero.
    /// </summary>
    public void OnInventoryUpdated()
    {
        if (_isEquipmentChanged)
        {
            var allEquippedItems = new List<Item>();

            // Builds the full list of equipped item definitions, one per gear entry, so
            // GearCharacter receives the complete outfit and not only the changed piece.
            foreach (var gearItem in LT.CommonUIController.AvatarPanelController.ActiveHero.Gear)
            {
                allEquippedItems.Add(LT.Items[gearItem.Value.ItemId]);
            }

            LegendaryTeamUtils.GearCharacter(_currentBoneAnimation, allEquippedItems);

            _isEquipmentChanged = false;
        }

        // Save progress.
        LT.SaveOfflineHeroData();

        // Closes the current child window after every inventory update, whether or not the vault
        // is active.
        WindowController.Instance.CloseChildWindow(VisibleResourceBars.Automatic);

        if (!gameObject.activeInHierarchy)
        {
            // Updates below will be done in next active. Prevent MissingReference errors by not updating them.
            return;
        }

        // Attack is shown as the mean of min and max damage, e.g. 10 and 16 give 13. Mathf.Abs
        // shows negative values without a sign.
        StatArmorLabel.text = Mathf.Abs(LT.CommonUIController.AvatarPanelController.ActiveHero.FinalCharacterStats.Armor).ToString("f0");
        StatAttackLabel.text = Mathf.Abs((LT.CommonUIController.AvatarPanelController.ActiveHero.FinalCharacterStats.MinDamage + LT.CommonUIController.AvatarPanelController.ActiveHero.FinalCharacterStats.MaxDamage) / 2f).ToString("f0");
        StatHealthLabel.text = Mathf.Abs(LT.CommonUIController.AvatarPanelController.ActiveHero.FinalCharacterStats.HitPoints).ToString("f0");

        // Fill Slots by the right items
        PlaceInventorySlots();
        PlaceEquipmentSlots();
    }

    /// <summary>
    /// Overload keyed by character id. It makes that character current and shows its stats, but
    /// leaves the slots untouched.
    /// </summary>
    public void OnInventoryUpdated(int characterID)
    {
        CurrentCharacter = LT.Characters[characterID];

        StatArmorLabel.text = Mathf.Abs(CurrentCharacter.HeroInfos.FinalCharacterStats.Armor).ToString("f0");
        StatAttackLabel.text = Mathf.Abs((CurrentCharacter.HeroInfos.FinalCharacterStats.MinDamage + CurrentCharacter.HeroInfos.FinalCharacterStats.MaxDamage) / 2f).ToString("f0");
        StatHealthLabel.text = Mathf.Abs(CurrentCharacter.HeroInfos.FinalCharacterStats.HitPoints).ToString("f0");
    }

    /// <summary>
    /// Appends a preview of how the hero's stats would change when the dragged item moves. Storage
    /// items are compared against the gear piece of the same type; gear items count as a pure loss.
    /// </summary>
    private void OnSlotDragStarted(InventorySystemDragDropSlot dragged, InventorySystemDragDropSlot target)
    {
        float armorDiff, healthDiff, attackDiff;

        if (dragged.SlotType == SlotTypes.Storage)
        {
            // check if inventory has target item
            if (!LT.CommonUIController.AvatarPanelController.ActiveHero.Inventory.ContainsKey(dragged.ID - 1)) 
            {
                return;
            }
            var invteroyUserItem = LT.CommonUIController.AvatarPanelController.ActiveHero.Inventory[dragged.ID - 1];

            // Stats are calculated at the stored item's level, not its base level.
            var inventoryItemStats = LegendaryTeamUtils.CalculateItemStats(dragged.ItemInfo, invteroyUserItem.Level);

            // dragged item is going to new slot
            if (!LT.CommonUIController.AvatarPanelController.ActiveHero.Gear.ContainsKey(dragged.ItemType))
            {
                healthDiff = Mathf.Floor(inventoryItemStats.HitPoints);
                armorDiff = Mathf.Floor(inventoryItemStats.Armor);
                // With an empty gear slot of that type, the whole item counts as a gain.
                attackDiff = Mathf.Floor((inventoryItemStats.MinDamage + inventoryItemStats.MaxDamage) / 2);
            }
            else // swapping items
            {
                if (!LT.CommonUIController.AvatarPanelController.ActiveHero.Gear.ContainsKey(dragged.ItemType)) return;
                var gearUserItem = LT.CommonUIController.AvatarPanelController.ActiveHero.Gear[dragged.ItemType];
                var gearUserItemItemInfo = LT.Items[gearUserItem.ItemId];
                var gearItemStats = LegendaryTeamUtils.CalculateItemStats(gearUserItemItemInfo, gearUserItem.Level);

                healthDiff = Mathf.Floor(inventoryItemStats.HitPoints - gearItemStats.HitPoints);
                armorDiff = Mathf.Floor(inventoryItemStats.Armor - gearItemStats.Armor);
                // Attack means are floored separately before subtraction: inventory 10 and 14 give
                // 12, gear 6 and 10 give 8, so the preview is +4.
                attackDiff = Mathf.Floor((inventoryItemStats.MinDamage + inventoryItemStats.MaxDamage) / 2) - Mathf.Floor((gearItemStats.MinDamage + gearItemStats.MaxDamage) / 2);
            }
        }
        else // dragged item in gear
        {
            if (!LT.CommonUIController.AvatarPanelController.ActiveHero.Gear.ContainsKey(dragged.ItemType)) return;
            var gearUserItem = LT.CommonUIController.AvatarPanelController.ActiveHero.Gear[dragged.ItemType];
            var gearItemStats = LegendaryTeamUtils.CalculateItemStats(dragged.ItemInfo, gearUserItem.Level);

            // Dragging out of gear removes the item, so every difference is negative.
            healthDiff = -Mathf.Floor(gearItemStats.HitPoints);
            armorDiff = -Mathf.Floor(gearItemStats.Armor);
            attackDiff = -Mathf.Floor((gearItemStats.MinDamage + gearItemStats.MaxDamage) / 2);
        }

        // Text is appended, so the labels must hold plain values when a drag starts.
        // OnSlotReleased or OnInventoryUpdated writes the plain values back.
        StatHealthLabel.text += LegendaryTeamUtils.GetColoredStatChangeText(healthDiff, true, false);
        StatArmorLabel.text += LegendaryTeamUtils.GetColoredStatChangeText(armorDiff, true, false);
        StatAttackLabel.text += LegendaryTeamUtils.GetColoredStatChangeText(attackDiff, true, false);
    }

    /// <summary>
    /// Clears the slot highlights after any drop.
    /// </summary>
    private void OnSlotReleased(bool areSlotsChanged)
    {
        // If player release item in game scene background, attributeslots are null, showing an error
        if (LT.CommonUIController.AvatarPanelController == null || LT.InventorySystemRoot == null) // When quickly opening&closing the Window, slots may be null.
        {
            return;
        }

        foreach (var slot in LT.InventorySystemRoot.InventorySlots)
        {
            slot.MarkSlot = false;
        }

        // When nothing moved, the labels are rewritten to drop the preview suffix. When slots
        // changed, OnInventoryUpdated rewrites them.
        if (!areSlotsChanged)
        {
            StatArmorLabel.text = Mathf.Abs(LT.CommonUIController.AvatarPanelController.ActiveHero.FinalCharacterStats.Armor).ToString("f0");
            StatAttackLabel.text = Mathf.Abs((LT.CommonUIController.AvatarPanelController.ActiveHero.FinalCharacterStats.MinDamage + LT.CommonUIController.AvatarPanelController.ActiveHero.FinalCharacterStats.MaxDamage) / 2f).ToString("f0");
            StatHealthLabel.text = Mathf.Abs(LT.CommonUIController.AvatarPanelController.ActiveHero.FinalCharacterStats.HitPoints).ToString("f0");
        }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Coroutine that polls at each fixed update while a drag is in progress. After more than 2
    /// seconds of accumulated fixed time, about 100 steps at 0.02, it shows a loading screen once.
    /// It closes the screen when the drag ends.
    /// </summary>
    private IEnumerator WaitAndStartLoadingScreen()
    {
        float time = 0;
        var isLoadingStarted = false;
        while (LT.InventorySystemRoot.IsDragInProcess)
        {
            yield return new WaitForFixedUpdate();
            time += Time.fixedDeltaTime;

            if (time > 2f && !isLoadingStarted)
            {
                isLoadingStarted = true;
                LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Loading, string.Empty, 0, 0, "InformationScreen_", true, string.Empty, string.Empty, InformationScreenButtons.None);
            }
        }
        LT.InformationScreenController.CloseInformationScreen(true);
    }

    /// <summary>
    /// Direct move for a right-click. The flag is set before the game call, so the resulting
    /// InventoryUpdated re-dresses the skeleton. Clearing the slot's ItemInfo does not affect
    /// SelectedItem, which still supplies the character and item type.
    /// </summary>
    public void SwapItems()
    {
        if (LT.CurrentTutorialStep == TutorialSteps.Game_Finish && LT.UserData.MaxAchievedMapId == 15)
        {
            return;
        }
        _isEquipmentChanged = true;
        SelectedSlot.ItemInfo = null;

        // Swap with opposite
        if (SelectedSlot.SlotType == SlotTypes.Equipment) // If we are removing an item from the equipment slots, we want to move it to the inventory, no matter which
        {
            // Pressing an equipped item moves it out of gear through EquipInventoryItem. The
            // caller checks beforehand whether the inventory has room.
            LT.Game.EquipInventoryItem(SelectedItem.CharacterType, (int)SelectedItem.ItemType);
        }
        else
        {
            // Moves the stored item into the gear slot of its type. Inventory key is
            // SelectedInventoryId minus 1, e.g. ID 5 gives key 4.
            LT.Game.MoveInventoryItem(SelectedItem.CharacterType, ItemPlace.Inventory, SelectedInventoryId - 1, ItemPlace.Gear, (int)SelectedItem.ItemType);
        }
    }

    /// <summary>
    /// Same move as SwapItems, but it checks itself for a full inventory when unequipping, and it
    /// clears the slot's ItemInfo only after the game call.
    /// </summary>
    public void EquipUnequipItem()
    {
        if (LT.CurrentTutorialStep == TutorialSteps.Game_Finish && LT.UserData.MaxAchievedMapId == 15)
        {
            return;
        }
        _isEquipmentChanged = true;
        if (SelectedSlot.SlotType == SlotTypes.Equipment) // If we are removing an item from the equipment slots, we want to move it to the inventory, no matter which
        {
            if (LT.Heroes[(int)SelectedItem.CharacterType].Inventory.Count >= LT.UserData.MaximumInventorySlotSize)
            {
                LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, Loc.InformationScreen_HeroInventoryFull, 0, 0, string.Empty, true, string.Empty, string.Empty, InformationScreenButtons.None);
                return;
            }
            LT.Game.EquipInventoryItem(SelectedItem.CharacterType, (int)SelectedItem.ItemType);
        }
        else
        {
            LT.Game.MoveInventoryItem(SelectedItem.CharacterType, ItemPlace.Inventory, SelectedInventoryId - 1, ItemPlace.Gear, (int)SelectedItem.ItemType);
        }
        if (SelectedSlot != null && SelectedSlot.ItemInfo != null)
        {
            SelectedSlot.ItemInfo = null; //to solve a bug. After equipping/unequipping it was right click to see item info that caused placed object to disapear.
        }
    }

    /// <summary>
    /// The upgrade runs in the item upgrade window; the vault's upgrade buttons hand on to it.
    /// The upgrade is paid by the gem made beforehand, so the button's payment type is not sent.
    /// </summary>
    public void UpgradeItem(PaymentTypes paymentType)
    {
        ItemUpgrade.StartUpgradeItem(ItemUpgrade.ItemUpgradeGemsWindow.ActiveGemType);
    }

    /// <summary>
    /// Repeats the last upgrade through the upgrade window.
    /// </summary>
    public void UpgradeAgain()
    {
        ItemUpgrade.UpgradeAgain();
    }

    /// <summary>
    /// Closes only the item upgrade child window.
    /// </summary>
    public void ExitUpgrade()
    {
        WindowController.Instance.CloseChildWindow(WindowIdentifiers.VaultItemUpgrade);
    }

    /// <summary>
    /// Rebuilds the display for the active hero in order: empty the slots, return the old character
    /// (CurrentCharacter still points to it), pose the new one, write the stats, make it current,
    /// then fill the slots.
    /// </summary>
    private void InitializeSlots()
    {
        ClearSlots();
        ResetCharacterTransform();

        // Select active hero
        var activeCharacter = LT.Characters.First(c => c.Key == LT.CommonUIController.AvatarPanelController.ActiveHero.CharacterId).Value ?? LT.Characters[LT.HeroesOnParty[1].CharacterId];
        if (activeCharacter == null)
        {
            activeCharacter = LT.Characters[LT.HeroesOnParty[0].CharacterId];
        }

        // The inventory title combines the localized vault text with the localized name of the
        // character's game object.
        InventoryTitleLabel.text = string.Format("{0} ({1})", Loc.Vault_Inventory, Loc.Get("Common_" + activeCharacter.name));
        // Despite its name, the value is used as the x coordinate: Paladins stand at (-20, -60),
        // other characters at (0, -60).
        var yPosition = activeCharacter.Character.CharacterType == CharacterData.CharacterTypes.Paladin ? -20f : 0f;

        activeCharacter.Shadow.gameObject.SetActive(false);
        activeCharacter.CharacterTransform.parent = CharacterStandPlace;
        // Shown at 0.9 scale and with no shadow. ResetCharacterTransform restores scale 1 and the
        // shadow.
        activeCharacter.CharacterTransform.localScale = Vector2.one * 0.9f;
        // Plays the looping "Stand" animation on track 1.
        activeCharacter.SpineAnimation.state.SetAnimation(1, "Stand", true);
        activeCharacter.CharacterTransform.localRotation = Quaternion.Euler(0f, 0f, 0f);
        activeCharacter.CharacterTransform.localPosition = new Vector2(yPosition, -60f);
        activeCharacter.gameObject.SetActive(true);

        // Update Stats
        CharacterLevelLabel.text = string.Format("{0:f0}", activeCharacter.HeroInfos.Level);
        StatArmorLabel.text = string.Format("{0:f0}", Mathf.Abs(activeCharacter.HeroInfos.FinalCharacterStats.Armor));
        StatHealthLabel.text = string.Format("{0:f0}", Mathf.Abs(activeCharacter.HeroInfos.FinalCharacterStats.HitPoints));
        StatAttackLabel.text = string.Format("{0:f0}", Mathf.Abs((activeCharacter.HeroInfos.FinalCharacterStats.MinDamage + activeCharacter.HeroInfos.FinalCharacterStats.MaxDamage) / 2f));

        CurrentCharacter = activeCharacter;
        PlaceInventorySlots();
        PlaceEquipmentSlots();
    }

    /// <summary>
    /// Clear inventory and equipment slots.
    /// </summary>
    private void ClearSlots()
    {
        // Only equipment slots placed in the vault are cleared. Every inventory slot is cleared,
        // and its locked sprite is hidden.
        var vaultEquipmentSlots = LT.InventorySystemRoot.EquipmentSlots.FindAll(s => s.EquipmentSlotPlace == EquipmentSlotPlaces.Vault);
        foreach (var equipmentSlot in vaultEquipmentSlots)
        {
            equipmentSlot.ItemInfo = null;
            equipmentSlot.SetSlotIcons(null);
        }

        foreach (var inventorySlot in LT.InventorySystemRoot.InventorySlots)
        {
            inventorySlot.ItemInfo = null;
            inventorySlot.SetSlotIcons(null);
            if (inventorySlot.SlotLockedSprite != null)
            {
                inventorySlot.SlotLockedSprite.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Get Items in user profile and adapt inventory slots.
    /// </summary>
    private void PlaceInventorySlots()
    {
        // Each inventory dictionary key is used directly as an index into InventorySlots.
        if (LT.CommonUIController.AvatarPanelController.ActiveHero == null || LT.CommonUIController.AvatarPanelController.ActiveHero.Inventory == null)
        {
            return;
        }

        var hero = LT.CommonUIController.AvatarPanelController.ActiveHero;
        foreach (var itemInHeroInventory in hero.Inventory)
        {
            if (LT.Items.ContainsKey(itemInHeroInventory.Value.ItemId))
            {
                var item = LT.Items[itemInHeroInventory.Value.ItemId];
                var slot = itemInHeroInventory.Key;
                // Keys beyond the current slot objects are skipped silently, e.g. key 9 when only
                // 9 slots (0 to 8) exist.
                if (slot >= LT.InventorySystemRoot.InventorySlots.Count)
                {
                    continue;
                }

                var slotWithIndex = LT.InventorySystemRoot.InventorySlots[slot];
                slotWithIndex.ItemInfo = item;
                slotWithIndex.ShowPrice = false;
                if (slotWithIndex.SlotLockedSprite != null)
                {
                    slotWithIndex.SlotLockedSprite.gameObject.SetActive(false);
                }
            }
            else
            {
                // Items whose id is missing from LT.Items are logged and left out.
                Debug.LogError("Error when placing inventory items...");
            }
        }
    }

    /// <summary>
    /// Get Items in user profile and adapt gear slots.
    /// </summary>
    private void PlaceEquipmentSlots()
    {
        if (LT.CommonUIController.AvatarPanelController.ActiveHero.Gear == null)
        {
            return;
        }

        var hero = LT.CommonUIController.AvatarPanelController.ActiveHero;

        if (hero == null)
        {
            return;
        }

        foreach (ItemTypes type in hero.Gear.Keys)
        {
            if (hero.Gear.ContainsKey(type) && LT.Items.ContainsKey(hero.Gear[type].ItemId))
            {
                var item = LT.Items[hero.Gear[type].ItemId];

                // Each gear type goes to the vault equipment slot of the same type. Gear with no
                // matching vault slot is not shown.
                var vaultEquipmentSlot = LT.InventorySystemRoot.EquipmentSlots.Find(s => s.ItemType == type && s.EquipmentSlotPlace == EquipmentSlotPlaces.Vault);

                if (vaultEquipmentSlot != null)
                {
                    vaultEquipmentSlot.ItemInfo = item;
                }
            }
            else
            {
                Debug.LogError("Error when placing gear items...");
            }
        }
    }

    /// <summary>
    /// Undoes the posing done in InitializeSlots: hides the character, restores its shadow,
    /// unparents it and sets default scale, position and rotation. Before any character has been
    /// set, it does nothing.
    /// </summary>
    public void ResetCharacterTransform()
    {
        if (CurrentCharacter == null)
        {
            return;
        }

        CurrentCharacter.gameObject.SetActive(false);
        CurrentCharacter.Shadow.gameObject.SetActive(true);
        CurrentCharacter.CharacterTransform.parent = null;
        CurrentCharacter.CharacterTransform.localScale = Vector2.one;
        CurrentCharacter.CharacterTransform.localPosition = Vector2.zero;
        CurrentCharacter.CharacterTransform.localRotation = Quaternion.Euler(0f, 0f, 0f);
    }

    /// <summary>
    /// Opens the payment dialog with both fees. Each fee is (slot count / 3 - 1) times the server
    /// multiplier, e.g. 12 slots give 3 times the multiplier and 15 slots give 4 times.
    /// </summary>
    private void OnExpandInventoryButtonPressed()
    {
        // if vault already has max diminsion, do not show dialog
        if (LT.UserData.MaximumInventorySlotSize >= LT.GameServerConstants.MaxNbOfInventorySlots) return;

        var currentInventorySlotSize = LT.UserData.MaximumInventorySlotSize;

        var crystalFee = (currentInventorySlotSize / 3 - 1) * LT.GameServerConstants.VaultExpandInventoryPriceCrystalMultiplier;
        var goldFee = (currentInventorySlotSize / 3 - 1) * LT.GameServerConstants.VaultExpandInventoryPriceGoldMultiplier;

        // Two handlers are added, and whichever fires first, the payment choice or the information
        // screen closing, removes both. Repeated presses therefore leave no stale subscriptions.
        WindowController.WindowClosing += VaultController_WindowClosing;
        LT.InformationScreenController.PaymentTypeSelected += PaymentTypeSelected;
        LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.GoldOrCrystal, Loc.Armory_Do_you_want_to_expand_your_inventory_, goldFee, crystalFee, "InformationScreen_", true, string.Empty, string.Empty, InformationScreenButtons.None);
    }

    /// <summary>
    /// Runs once per dialog. Both handlers are removed first, then the expansion starts unless one
    /// is already running.
    /// </summary>
    private void PaymentTypeSelected(PaymentTypes paymentType)
    {
        _currentSelectedPaymentType = paymentType;

        LT.InformationScreenController.PaymentTypeSelected -= PaymentTypeSelected;
        WindowController.WindowClosing -= VaultController_WindowClosing;

        //if something going wrong before and anim still working renable and mark that it is in anim stage, it will be off on function ExpandInventoryOperations()
        if (_isAnimWorking) 
        { 
            return; 
        }
        _isAnimWorking = true;

        ExpandInventory(_currentSelectedPaymentType);
    }

    /// <summary>
    /// Records the balances, then subscribes to completion before the call, so a completion raised
    /// during ExpandInventory is still handled. InsufficentGold's retry also calls this.
    /// </summary>
    public void ExpandInventory(PaymentTypes paymentType)
    {
        LT.CommonUIController.PreviousCrystal = LT.UserData.Crystal;
        LT.CommonUIController.PreviousGold = LT.UserData.Gold;

        LT.Game.ExpandInventoryCompleted += OnExpandInventoryCompleted;
        LT.Game.ExpandInventory(paymentType);
    }

    /// <summary>
    /// Removes itself first, so one completion is handled per call. On success it adds slots,
    /// updates prices and buttons, plays the currency decrease and scrolls to the new slots; on
    /// failure it shows a warning or error.
    /// </summary>
    private void OnExpandInventoryCompleted(bool isCompleted, PaymentTypes paymentType, int fee)
    {
        LT.Game.ExpandInventoryCompleted -= OnExpandInventoryCompleted;

        if (isCompleted)
        {
            // ExpandInventoryOperations waits for the currency animation to finish before
            // restoring the Armory button and clearing _isAnimWorking.
            CommonUIController.DecreaseCurrencyAnimationFinished += ExpandInventoryOperations;
            GoToArmoryButton.gameObject.SetActive(false);
            // Slot clicks are blocked while the new slots are added.
            LT.InventorySystemRoot.DisableSlotClick = true;
            LT.InventorySystemRoot.AddInventorySlots(InventorySlotsContainer);
            ReloadExpandPrice();
            LT.InventorySystemRoot.DisableSlotClick = false;

            // if vault already has max dimensions, disable expand button
            if (LT.UserData.MaximumInventorySlotSize >= LT.GameServerConstants.MaxNbOfInventorySlots)
            {
                ExpandInventoryButton.gameObject.SetActive(false);
            }

            var animationType = paymentType == PaymentTypes.Gold ? CurrencyPanelAnimationTypes.GoldDecrease : CurrencyPanelAnimationTypes.CrystalDecrease;
            LT.CommonUIController.ReloadCurrencyPanel(animationType, true, false);

            InventorySlotsContainer.GetComponent<UIGrid>().repositionNow = true;
            InventorySlotsContainer.parent.transform.GetComponent<UIScrollView>().ResetPosition();
            // Scroll bar value 1 moves the view to the end of the list.
            InventoryScrollBar.value = 1;
        }
        else
        {
            if (LT.Game is OnlineMode)
            {
                // The shortfall is the fee for the current size minus the gold held, e.g. fee 300
                // and 120 gold leave 180 to buy.
                var goldFee = (LT.UserData.MaximumInventorySlotSize / 3 - 1) * LT.GameServerConstants.VaultExpandInventoryPriceGoldMultiplier;
                // Branches on the payment stored from the dialog, not on the paymentType argument.
                switch (_currentSelectedPaymentType)
                {
                    case PaymentTypes.Gold:
                        // No enough Gold
                        LT.InsufficentGold.GoldNeeded = goldFee - LT.UserData.Gold;
                        // After the user buys gold, the expansion is retried with gold.
                        LT.InsufficentGold.DoIfUserBuysGold = () =>
                        {
                            ExpandInventory(PaymentTypes.Gold);
                        };

                        LT.DoAfterFixedUpdate(() =>
                        {
                            WindowController.Instance.OpenChildWindow(WindowIdentifiers.WarningExpandGold, false, true, VisibleResourceBars.Current);
                        });
                        break;
                    case PaymentTypes.Crystal:
                        // No enough crystal
                        LT.DoAfterFixedUpdate(() =>
                        {
                            WindowController.Instance.OpenChildWindow(WindowIdentifiers.WarningExpandCrystal, false, true, VisibleResourceBars.Current);
                        });
                        break;
                }
            }
            else // Offline
            {
                LT.DoAfterFixedUpdate(() =>
                {
                    // In offline mode, the game's LatestError text is shown instead of a purchase
                    // offer.
                    LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, LT.Game.LatestError, 0, 0, "InformationScreen_", true, string.Empty, string.Empty, InformationScreenButtons.None);
                });
            }
            _isAnimWorking = false;
        }

        // Previous balances are refreshed after either outcome.
        LT.CommonUIController.PreviousCrystal = LT.UserData.Crystal;
        LT.CommonUIController.PreviousGold = LT.UserData.Gold;
    }

    private void ExpandInventoryOperations()
    {
        CommonUIController.DecreaseCurrencyAnimationFinished -= ExpandInventoryOperations;

        // Unlike OnEnable, this requires a step strictly past ArmoryIntroductionStart, and it
        // keeps the button hidden in the Game_Finish state at map 15.
        GoToArmoryButton.gameObject.SetActive(LT.CurrentTutorialStep > TutorialSteps.ArmoryIntroductionStart && !(LT.CurrentTutorialStep == TutorialSteps.Game_Finish && LT.UserData.MaxAchievedMapId == 15));
        _isAnimWorking = false;
    }

    void VaultController_WindowClosing(WindowData window)
    {
        // Only the closing of the common information screen ends the expand dialog. Other windows
        // closing are ignored.
        if (window.WindowIdentifier != WindowIdentifiers.InformationScreenCommon)
        {
            return;
        }
        WindowController.WindowClosing -= VaultController_WindowClosing;
        LT.InformationScreenController.PaymentTypeSelected -= PaymentTypeSelected;
    }

    /// <summary>
    /// Reloads the expand prices and labels.
    /// </summary>
    private void ReloadExpandPrice()
    {
        // Same fee formula as OnExpandInventoryButtonPressed. "n0" writes whole numbers with the
        // current culture's digit grouping.
        var crystalFee = (LT.UserData.MaximumInventorySlotSize / 3 - 1) * LT.GameServerConstants.VaultExpandInventoryPriceCrystalMultiplier;
        var goldFee = (LT.UserData.MaximumInventorySlotSize / 3 - 1) * LT.GameServerConstants.VaultExpandInventoryPriceGoldMultiplier;

        ExpandInventoryCrystalLabel.text = crystalFee.ToString("n0");
        ExpandInventoryGoldLabel.text = goldFee.ToString("n0");
    }
    #endregion
}
