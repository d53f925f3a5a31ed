/*
 * Drives an armory screen where the active hero's items are bought from a store list and sold from
 * that hero's inventory. Store slots are filled from the user's store list, filtered by the active
 * hero's character type and the current item class. Inventory slots mirror the active hero's
 * inventory. Slot presses and drags lead to buy or sell windows, or to a direct shift-click buy or
 * sell. Requests go through LT.Game and finish in completion handlers that unsubscribe themselves.
 * A countdown coroutine switches between free and paid store renewal, and inventory expansion is
 * priced from the current slot count.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.GUI.Window;
using LegendaryLibrary.Models.Documents.User;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Models.General.ItemData;
using LegendaryLibrary.Photon.Operations;
using Assets.Scripts.ConnectionHelper;
using UnityEngine;

public class ArmoryController : MonoBehaviour
{

    #region Fields

    /// <summary>
    /// Shown by PlaceArmoryItems when no store item matched the active hero and item class.
    /// </summary>
    public GameObject NoItemLabel;
    /// <summary>
    /// PlaceArmoryItems hides this label each time it runs.
    /// </summary>
    public GameObject ConnectWithFacebookLabel;

    /// <summary>
    /// ReloadRenewalPrice activates exactly one of the two renewal buttons, depending on whether
    /// the renewal cooldown has passed.
    /// </summary>
    public Button_Armory_RenewItems FreeRenewalButton;
    public Button_Armory_RenewItems PaidRenewalButton;
    /// <summary>
    /// TimerCoroutine rewrites this label once per second while the cooldown is still running.
    /// </summary>
    public UILabel RenewalTimeLabel;
    public UILabel InventoryTitleLabel;
    /// <summary>
    /// Both expansion price labels are written by ReloadExpandPrice with the same slot-count
    /// formula that OnExpandInventoryButtonPressed uses.
    /// </summary>
    public UILabel ExpandInventoryGoldLabel;
    public UILabel ExpandInventoryCrystalLabel;
    /// <summary>
    /// Set to 1 after a successful inventory expansion.
    /// </summary>
    public UIScrollBar InventoryScrollBar;
    public Transform GoToVaultButton;
    public Transform ExpandInventoryButton;
    public Assets.Scripts.GUI.LegendaryTeamButton BiggerInventoryButton;
    /// <summary>
    /// Holds the inventory slot grid; it needs a UIGrid, and its parent needs a UIScrollView, which
    /// WaitForScrollView and the expansion handler fetch.
    /// </summary>
    public Transform InventorySlotsContainer;

    public Transform StoreBackgroundPanel;
    public Transform SingleTitleTransform;
    public Transform MultipleTitleTransform;


    public Window_Armory_ItemComparison ItemComparison;
    public Window_Armory_ItemInformation ItemInformation;

    /// <summary>
    /// Backing field for LT, filled lazily from the singleton.
    /// </summary>
    private LegendaryTeam _lt;
    private InventorySystemDragDropSlot _selectedSlot;

    /// <summary>
    /// Busy flag that stops overlapping buy, sell and renew requests. Sell and renew clear it in
    /// their completion handlers. Buy clears it only when the comparison window closes or a
    /// crystal-for-gold exchange completes.
    /// </summary>
    private bool _isProcessGoingOn;
    /// <summary>
    /// True while TimerCoroutine runs, so ReloadRenewalPrice won't start a second countdown.
    /// </summary>
    private bool _isTimerCoroutineWorking;
    /// <summary>
    /// Chosen in BuyItem and read again by BuyItemFromArmoryCompleted to pick the currency
    /// animation or the insufficient-funds window.
    /// </summary>
    private PaymentTypes _buyOperationPaymentType;

    private CommonUIController _commonUIController;
    private InventorySystemRoot _inventorySystemRoot;
    private AvatarPanelController _avatarPanelController;

    /// <summary>
    /// Filled in Awake. Dictionary.Add throws ArgumentException if two child buttons report the
    /// same Index.
    /// </summary>
    private Dictionary<int, Button_Armory_ArmoryItem> _armoryItems;

    /// <summary>
    /// Zero-based inventory key returned by the last sell; the matching inventory slot has ID key +
    /// 1.
    /// </summary>
    private int _inventoryId; //Used when selling items

    /// <summary>
    /// Payment type picked on the expansion screen; on a failed expansion it decides which
    /// insufficient-funds window opens.
    /// </summary>
    private PaymentTypes _currentSelectedPaymentType;
    /// <summary>
    /// Blocks a second expansion until the currency animation ends, or until a failed attempt
    /// resets it.
    /// </summary>
    private bool _isAnimWorking;

    /// <summary>
    /// The getter is private and falls back to LegendaryTeam.Instance, caching it. The setter lets
    /// the cached instance be replaced.
    /// </summary>
    public LegendaryTeam LT
    {
        private get
        {
            return _lt ?? (_lt = LegendaryTeam.Instance);
        }
        set
        {
            _lt = value;
        }
    }
    #endregion


    #region Properties

    /// <summary>
    /// selected slot
    /// </summary>
    public InventorySystemDragDropSlot SelectedSlot
    {
        get { return _selectedSlot; }
        // Also overwrites SelectedItem with the slot's item, so assigning null throws when
        // ItemInfo is read.
        set
        {
            _selectedSlot = value;
            SelectedItem = _selectedSlot.ItemInfo;
        }
    }

    /// <summary>
    /// The item that the buy and sell paths act on. It is set by the slot setter,
    /// ArmoryItemPressed, OpenBuyWindow, OpenSellWindow and SellItem.
    /// </summary>
    public Item SelectedItem { get; set; }

    /// <summary>
    /// Decides whether LeftButtonClicked buys or sells.
    /// </summary>
    public bool IsBuyOperation { get; set; }

    /// <summary>
    /// Its meaning depends on who set it last. SystemRootSlotPressed stores the 1-based slot ID,
    /// OpenSellWindow stores a zero-based inventory key, and a completed buy stores the slot id
    /// returned by the server.
    /// </summary>
    public int SelectedInventoryId { get; set; }

    /// <summary>
    /// When true, a successful purchase is followed by a request to move the item from the
    /// inventory into its equipped place.
    /// </summary>
    public bool EquipAfterPurchase { get; set; }

    /// <summary>
    /// Read by SystemRootSlotPressed and SellItem. It is cleared only after a direct buy or sell
    /// from a store or storage slot.
    /// </summary>
    public bool ShiftMouseRightButtonClicked { get; set; }

    /// <summary>
    /// Store filter on item class. It is reset to Melee on every enable and switched by the
    /// Campaign and PvP tabs.
    /// </summary>
    public ItemClasses CurrentItemClassesToShown { get; set; }

    #endregion


    #region Mono Methods

    /// <summary>
    /// LT has to be assigned before the controllers are read from it. Inventory slots are created
    /// here once for the component's lifetime; OnEnable only adjusts them.
    /// </summary>
    private void Awake() {
        LT = LegendaryTeam.Instance;
        _commonUIController = LT.CommonUIController;
        _inventorySystemRoot = LT.InventorySystemRoot;
        _avatarPanelController = _commonUIController.AvatarPanelController;

        _armoryItems = new Dictionary<int, Button_Armory_ArmoryItem>();
        foreach (var armoryItem in GetComponentsInChildren<Button_Armory_ArmoryItem>()) {
            _armoryItems.Add(armoryItem.Index, armoryItem);
        }

        _inventorySystemRoot.InstantiateInventorySlots(InventorySlotsContainer);
    }

    /// <summary>
    /// Subscribes to the events, then rebuilds the whole view. The store slots need the active
    /// character, so they are placed before the inventory.
    /// </summary>
    private void OnEnable() {

        // Each subscription is removed in OnDisable. These are mostly static events, so leaving
        // one attached would keep firing handlers on a hidden armory.
        InventorySystemRoot.SlotReleased += OnSlotReleased;
        InventorySystemRoot.SlotPressed += SystemRootSlotPressed;
        AvatarPanelController.ActiveHeroChanged += ActiveHeroChanged;
        LT.Game.InventoryUpdated += OnInventoryUpdated;
        InventorySystemRoot.DoStoreSlotOperations += DoStoreSlotOperations;
        InventorySystemRoot.ExpandInventoryButtonPressed += OnExpandInventoryButtonPressed;
        PanTabController.TabChanged += PanTabController_TabChanged;
        ConnectionHelper.BadConnectionOccured += ConnectionHelper_BadConnectionOccured;

        // Expansion is offered only while the slot size is below the server maximum.
        ExpandInventoryButton.gameObject.SetActive(LT.UserData.MaximumInventorySlotSize <
                                                   LT.GameServerConstants.MaxNbOfInventorySlots);

        CurrentItemClassesToShown = ItemClasses.Melee;


        _avatarPanelController.MarkSelectedHero = true;
        _avatarPanelController.gameObject.SetActive(true);


        _commonUIController.Background.SetActive(true);

        // The back button is hidden only during the SellItem tutorial step while the store list is
        // empty. For example, at step SellItem with zero store entries it is hidden; with one
        // entry it is shown.
        _commonUIController.BackButton.SetActive(LT.CurrentTutorialStep != TutorialSteps.SellItem || LT.UserData.UserStore.Count > 0);

        // Relies on the declaration order of TutorialSteps: every step from SellItem onward shows
        // the vault button.
        GoToVaultButton.gameObject.SetActive(LT.CurrentTutorialStep >= TutorialSteps.SellItem);



        // if there are any inactive heroes, make change avatar button visible
        if (LT.Heroes.Count > LT.HeroesOnParty.Count) {
            _avatarPanelController.ChangeAvatarButton.gameObject.SetActive(true);
        }


        //Make it single team label visible.
        MultipleTitleTransform.gameObject.SetActive(false);
        SingleTitleTransform.gameObject.SetActive(true);



        PlaceArmoryItems();

        ReloadExpandPrice();

        // Snapshots the current balances into the common UI controller. Each server request below
        // takes the same snapshot before it is sent.
        _commonUIController.PreviousCrystal = LT.UserData.Crystal;
        _commonUIController.PreviousGold = LT.UserData.Gold;

        InitializeInventory(); //Place all equipped items in inventory

        LT.MainMenuController.ArmoryExclamation.gameObject.SetActive(false);
        
        // Started by name so that StopCoroutine("TimerCoroutine") in OnDisable can stop it. The
        // WaitForScrollView coroutine is started by reference and simply runs to its end.
        StartCoroutine("TimerCoroutine");

        StartCoroutine(WaitForScrollView());

        _inventorySystemRoot.AddInventorySlots(InventorySlotsContainer);
        _inventorySystemRoot.RemoveUnnecessarySlots(InventorySlotsContainer);
    }


    /// <summary>
    /// Reverses OnEnable: it detaches every handler, stops the countdown and hides the shared
    /// avatar and common UI pieces.
    /// </summary>
    private void OnDisable() {

        InventorySystemRoot.SlotReleased -= OnSlotReleased;
        InventorySystemRoot.SlotPressed -= SystemRootSlotPressed;
        AvatarPanelController.ActiveHeroChanged -= ActiveHeroChanged;
        LT.Game.InventoryUpdated -= OnInventoryUpdated;
        InventorySystemRoot.DoStoreSlotOperations -= DoStoreSlotOperations;
        InventorySystemRoot.ExpandInventoryButtonPressed -= OnExpandInventoryButtonPressed;
        PanTabController.TabChanged -= PanTabController_TabChanged;
        ConnectionHelper.BadConnectionOccured -= ConnectionHelper_BadConnectionOccured;

        StopCoroutine("TimerCoroutine");

        _avatarPanelController.MarkSelectedHero = false;
        _avatarPanelController.gameObject.SetActive(false);
        _avatarPanelController.ChangeAvatarButton.gameObject.SetActive(false);


        _commonUIController.Background.gameObject.SetActive(false);


        _commonUIController.BackButton.gameObject.SetActive(false);


        // PlaceArmoryItems deactivates every store slot, so they are switched back on here to keep
        // the shared root from leaving them hidden after the armory closes.
        foreach (var slot in _inventorySystemRoot.StoreSlots)
        {
            slot.gameObject.SetActive(true);
        }

        // A drag still running when the screen closes is ended by releasing it on whatever NGUI
        // reports as hovered, so no slot stays mid-drag.
        if (_inventorySystemRoot.IsDragInProcess && InventorySystemRoot.CurrentSelectedSlot != null)
        {
            InventorySystemRoot.CurrentSelectedSlot.OnDragDropRelease(UICamera.hoveredObject);
        }
        
    }

    /// <summary>
    /// Ends any drag in progress when the connection is reported bad, in the same way OnDisable
    /// does.
    /// </summary>
    void ConnectionHelper_BadConnectionOccured() {
        if (LT.InventorySystemRoot.IsDragInProcess && InventorySystemRoot.CurrentSelectedSlot != null) {
            InventorySystemRoot.CurrentSelectedSlot.OnDragDropRelease(UICamera.hoveredObject);
        }
    }

    #endregion


    #region Delegate Methods

    #region Private Methods

    /// <summary>
    /// Tab tags other than "Campaign" and "PvP" leave the filter unchanged, but the store is still
    /// redrawn.
    /// </summary>
    private void PanTabController_TabChanged(string tabTag) {
        if (tabTag == "Campaign") {
            CurrentItemClassesToShown = ItemClasses.Melee;
        } else if (tabTag == "PvP") {
            CurrentItemClassesToShown = ItemClasses.PvP;
        }

        PlaceArmoryItems();
    }

    /// <summary>
    /// Sets inventory slots's MarkSlot values to false when any slot is released.
    /// </summary>
    /// <param name="areSlotsChanged">If true slots is changed.</param>
    private void OnSlotReleased(bool areSlotsChanged) {
        foreach (var inventorySlot in _inventorySystemRoot.InventorySlots)
        {
            inventorySlot.MarkSlot = false;
        }
    }

    /// <summary>
    /// Places all purchased items to the inventory.
    /// </summary>
    private void OnInventoryUpdated() {
        PlaceInventorySlots();
    }

    /// <summary>
    /// When active hero changed, places active heroes item to the inventory.
    /// </summary>
    private void ActiveHeroChanged()
    {
        // The store is refilled for the new hero's character type, and the inventory is cleared
        // before it is refilled, so the previous hero's items don't remain in the slots.
        PlaceArmoryItems();
        InitializeInventory();
        InventoryTitleLabel.text = string.Format(Loc.Vault_Inventory, _avatarPanelController.ActiveCharacter.Character.CharacterType);
    }

    #endregion


    #region Public Methods

    /// <summary>
    /// Opens buy/sell windows for the selected slot.
    /// </summary>
    public void ArmoryItemPressed(InventorySystemDragDropSlot pressedSlot)
    {
        if (pressedSlot == null || pressedSlot.ItemInfo == null)
        {
            return;
        }

        SelectedItem = pressedSlot.ItemInfo;

        if (_avatarPanelController != null && _avatarPanelController.ActiveHero != null && SelectedItem.CharacterType != _avatarPanelController.ActiveHero.Character.CharacterType)
        {
            Button_AvatarPanel_AvatarIcon buttonToBeClicked = null;

            // The panel shows either party heroes or inactive heroes. If the owner belongs to the
            // group that isn't shown, the icons are flipped so the owner's icon can be found. For
            // example, an owner not on the party while the panel shows ActiveHeroes causes a flip.
            if ((!LT.Heroes[(int)SelectedItem.CharacterType].IsOnParty &&
                 _inventorySystemRoot.AvatarPanelController.CurrentAvatarPanelState ==
                 AvatarPanelStates.ActiveHeroes) ||
                (LT.Heroes[(int)SelectedItem.CharacterType].IsOnParty &&
                 _inventorySystemRoot.AvatarPanelController.CurrentAvatarPanelState ==
                 AvatarPanelStates.InActiveHeroes))
            {
                _inventorySystemRoot.AvatarPanelController.ChangeAvatarIcons();
            }

            // Icons are matched by HeroId against the character type cast to int, the same integer
            // used to index LT.Heroes. If no icon matches, the active avatar is left unchanged.
            foreach (var avatarPanelIcon in _avatarPanelController.AvatarIcons)
            {
                if (avatarPanelIcon.HeroId == (int)SelectedItem.CharacterType)
                {
                    buttonToBeClicked = avatarPanelIcon;
                    break;
                }
            }

            if (buttonToBeClicked != null)
            {
                _avatarPanelController.ActiveAvatarIndex = buttonToBeClicked.Index;
            }
        }

        Hero hero = LT.Heroes[(int)SelectedItem.CharacterType];

        // the character to which item is selected's inventory is full
        if (hero.Inventory != null && hero.Inventory.Count >= LT.UserData.MaximumInventorySlotSize)
        {
            var message = string.Format("{0} inventory is full!", hero.Character.CharacterType);

            Debug.LogError(message);
            LT.Game.LatestError = ErrorCode.InventoryIsFull.ToString();
            LT.ShowErrorScreen();
            return;
        }



        OpenBuyWindow(SelectedItem);
    }


    /// <summary>
    /// ID is the slot's 1-based ID. For storage slots, inventory key = ID - 1.
    /// </summary>
    private void SystemRootSlotPressed(int ID , SlotTypes slotType ,  InventorySystemDragDropSlot pressedSlot)
    {
        SelectedInventoryId = ID;
        SelectedSlot = pressedSlot;

        // Shift plus right click skips the windows: a storage slot is sold at once and a store
        // slot is bought at once. For other slot types the flag stays set.
        if (ShiftMouseRightButtonClicked)
        {
            if (slotType == SlotTypes.Storage)
            {
                // SellItem runs while the flag is still true, which makes it subtract 1 from the
                // 1-based ID. Clearing the flag before this call would make it use the raw slot
                // ID.
                SellItem();
                ShiftMouseRightButtonClicked = false;
            }
            else if (slotType == SlotTypes.Store)
            {
                BuyItem();
                ShiftMouseRightButtonClicked = false;
            }
        }
        else if (slotType == SlotTypes.Storage)
        {
            // For example, slot ID 3 opens the sell window for inventory key 2.
            OpenSellWindow(SelectedInventoryId - 1);
        }
        else if (slotType == SlotTypes.Store)
        {
            ArmoryItemPressed(SelectedSlot);
        }
    }


    /// <summary>
    /// A drag from store to storage opens the buy window, and a drag from storage to store opens
    /// the sell window. Any other pair of slot types does nothing.
    /// </summary>
    private void DoStoreSlotOperations(InventorySystemDragDropSlot slot, InventorySystemDragDropSlot target)
    {
        if (slot.SlotType == SlotTypes.Store && target.SlotType == SlotTypes.Storage)
        {
            OpenBuyWindow(slot.ItemInfo);
        }
        else if (slot.SlotType == SlotTypes.Storage && target.SlotType == SlotTypes.Store)
        {
            OpenSellWindow(slot.ID - 1);
        }
    }

    #endregion

    #endregion



    #region Private Methods

    /// <summary>
    /// This function runs as a coroutine and it counts down to armory renewal time
    /// </summary>
    IEnumerator TimerCoroutine()
    {
        _isTimerCoroutineWorking = true;
        // The flag is already true here, so if the cooldown is still running this call doesn't
        // start another countdown.
        ReloadRenewalPrice();
        var timeLeft = LT.UserData.LastShopRenewalTime.AddHours(LT.GameServerConstants.UserRenewShopItemsCoolDown).Subtract(LegendaryTeamUtils.LTDateTimeNow);
        while (timeLeft.TotalSeconds > 0)
        {
            RenewalTimeLabel.text = string.Format(Loc.Armory_Time_Left, LegendaryTeamUtils.GetShortTimeWithShortString(timeLeft, false));
            yield return new WaitForSeconds(1);
            timeLeft = LT.UserData.LastShopRenewalTime.AddHours(LT.GameServerConstants.UserRenewShopItemsCoolDown).Subtract(LegendaryTeamUtils.LTDateTimeNow);
        }
        // Called once the countdown reaches zero, so the free renewal button replaces the paid
        // one.
        ReloadRenewalPrice();
        this._isTimerCoroutineWorking = false;
    }

    /// <summary>
    /// Asks the grid to reposition, waits one frame so the layout is applied, and only then resets
    /// the scroll view. Resetting in the same frame would use the old layout.
    /// </summary>
    IEnumerator WaitForScrollView()
    {
        InventorySlotsContainer.GetComponent<UIGrid>().repositionNow = true;
        yield return null;
        InventorySlotsContainer.parent.transform.GetComponent<UIScrollView>().ResetPosition();
    }

    /// <summary>
    /// Places armory items.
    /// </summary>
    private void PlaceArmoryItems()
    {
        foreach (var storeSlot in _inventorySystemRoot.StoreSlots)
        {
            storeSlot.gameObject.SetActive(false);
        }

        // hide the "Connect with Facebook" label
        ConnectWithFacebookLabel.SetActive(false);

        //Places the items from userdata


        int i = 1;
        foreach (var itemId in LT.UserData.UserStore)
        {
            var slot = _inventorySystemRoot.StoreSlots.Find(s => s.ID == i);
            // If no store slot has ID i, the entry is skipped and i stays the same.
            if (slot == null) continue;

            if (LT.Items[itemId].CharacterType != _avatarPanelController.ActiveCharacter.Character.CharacterType ||
                LT.Items[itemId].ItemClass != CurrentItemClassesToShown) continue;

            i++;
            slot.ItemInfo = LT.Items[itemId];
            slot.ShowPrice = true;
            slot.SetRankLabel();
            slot.ClearBlackOut();
            // Blackout is reapplied from the user's PvP rank and league after being cleared.
            slot.SetItemBlackOut(LT.UserData.PvpData.Rank, LT.UserData.PvpData.League);
        }

        // i still at 1 means nothing was placed. For example, five store entries for other heroes
        // leave the no-item label visible.
        NoItemLabel.SetActive(i == 1);
    }

    /// <summary>
    /// Switches between sell or buy depending on selected operation (buy or sell). 
    /// </summary>
    public void LeftButtonClicked()
    {
        if (IsBuyOperation)
        {
            BuyItem();
        }
        else
        {
            SellItem();
        }
    }

    #endregion

    #region Buy Items

    /// <summary>
    /// Opens buy window.
    /// </summary>
    /// <param name="item">Item to be purchased</param>
    public void OpenBuyWindow(Item item)
    {
        SelectedItem = item;
        IsBuyOperation = true;
        WindowController.Instance.OpenChildWindow(WindowIdentifiers.ArmoryItemComparison, true, true,
                                                  VisibleResourceBars.Current);
        
    }

    /// <summary>
    /// Buys item with selected payment option.
    /// </summary>
    public void BuyItem()
    {
        if (_isProcessGoingOn)
        {
            return;
        }
        _isProcessGoingOn = true;

        _buyOperationPaymentType = PaymentTypes.Gold;

        // Any credit price means crystals; otherwise gold. For example, Credit 0 and Gold 500 pay
        // with gold.
        if (SelectedItem.Price.Credit > 0)
        {
            _buyOperationPaymentType = PaymentTypes.Crystal;
        }
   
        _commonUIController.PreviousCrystal = LT.UserData.Crystal;
        _commonUIController.PreviousGold = LT.UserData.Gold;

        WindowController.WindowClosed += WindowController_WindowClosed;
        LT.Game.BuyItemFromArmoryCompleted += BuyItemFromArmoryCompleted;

        LT.Game.BuyItemFromArmory(SelectedItem.ItemId, _buyOperationPaymentType);
    }

    /// <summary>
    /// Ignores other windows and stays subscribed until the comparison window closes, then frees
    /// BuyItem for the next purchase.
    /// </summary>
    private void WindowController_WindowClosed(WindowData windowData)
    {
        if (windowData.WindowIdentifier != WindowIdentifiers.ArmoryItemComparison)
        {
            return;
        }

        WindowController.WindowClosed -= WindowController_WindowClosed;
        _isProcessGoingOn = false;
    }

    /// <summary>
    /// Unsubscribes first, so a later BuyItem attaches exactly one handler.
    /// </summary>
    private void BuyItemFromArmoryCompleted(bool isSuccessful , int itemId , int slotId)
    {
        LT.Game.BuyItemFromArmoryCompleted -= BuyItemFromArmoryCompleted;

        SelectedInventoryId = slotId;

        if (isSuccessful)
        {
            WindowController.Instance.CloseChildWindow();
            // BuyItemOperations runs after the decrease animation finishes and refreshes the store
            // slots.
            CommonUIController.DecreaseCurrencyAnimationFinished += BuyItemOperations;
            // Slot clicks are disabled only while the inventory is rebuilt and the equip request
            // is sent. Both happen synchronously, so clicks are re-enabled right after.
            _inventorySystemRoot.DisableSlotClick = true;
            GoToVaultButton.gameObject.SetActive(false);

            InitializeInventory();

            if (EquipAfterPurchase)
            {
                // Uses SelectedInventoryId, which was just set to the slot id from the server.
                EquipBoughtItem();
            }

            _inventorySystemRoot.DisableSlotClick = false;

            var currencyAnimation = _buyOperationPaymentType == PaymentTypes.Gold
                 ? CurrencyPanelAnimationTypes.DecreaseGold
                 : CurrencyPanelAnimationTypes.DecreaseCrystal;
            _commonUIController.ReloadCurrencyPanel(currencyAnimation);
        }
        else if (LT.Game.LatestError == ErrorCode.NotEnoughCurrency.ToString())
        {
            switch (_buyOperationPaymentType)
            {
                case PaymentTypes.Gold:
                    // The shortfall is the price minus the current gold; for example, a price of
                    // 800 with 500 gold asks for 300. Buying gold retries BuyItem, and that retry
                    // only proceeds once the busy flag has been cleared, for example by the
                    // exchange handler.
                    LT.InsufficentGold.GoldNeeded = LT.Items[itemId].Price.Gold - LT.UserData.Gold;
                    LT.InsufficentGold.DoIfUserBuysGold = BuyItem;
                    WindowController.Instance.OpenChildWindow(WindowIdentifiers.InsufficentFunds, false, true,
                                                              VisibleResourceBars.Current);
                    LT.Game.ExchangeCrystalsForGoldCompleted += ArmoryController_ExhangeCrystalsForGoldCompleted;
                    break;
                case PaymentTypes.Crystal:
                    WindowController.Instance.OpenChildWindow(WindowIdentifiers.InfoQuickAcquireCrystal, false, true, VisibleResourceBars.Current);
                    break;
            }
        }
        else
        {
            LT.ShowErrorScreen();
        }
    }

    private void BuyItemOperations()
    {
        CommonUIController.DecreaseCurrencyAnimationFinished -= BuyItemOperations;
        
        PlaceArmoryItems();

        GoToVaultButton.gameObject.SetActive(LT.CurrentTutorialStep >= TutorialSteps.SellItem);
    }

    /// <summary>
    /// Equips the item that is purchased.
    /// </summary>
    private void EquipBoughtItem()
    {
        LT.Game.MoveInventoryItemCompleted += MoveInventoryItemCompleted;

        LT.Game.MoveInventoryItem(SelectedItem.CharacterType, ItemPlace.Inventory, SelectedInventoryId,
                                  ItemPlace.Item, (int)SelectedItem.ItemType);
    }

    /// <summary>
    /// obj is the success flag. On success the inventory is rebuilt and the active character is
    /// re-geared.
    /// </summary>
    private void MoveInventoryItemCompleted(bool obj)
    {
        LT.Game.MoveInventoryItemCompleted -= MoveInventoryItemCompleted;

        if (!obj) return;

        InitializeInventory();
        LegendaryTeamUtils.GearCharacter(_avatarPanelController.ActiveCharacter);
    }

    #endregion

    #region Sell Items

    /// <summary>
    /// Opens Sell Window.
    /// </summary>
    /// <param name="inventoryId">Item will be removed from inventory.</param>
    public void OpenSellWindow(int inventoryId)
    {
        if (_avatarPanelController == null || _avatarPanelController.ActiveHero == null ||
            !_avatarPanelController.ActiveHero.Inventory.ContainsKey(inventoryId))  
        {
            return;
        }

        IsBuyOperation = false;

        SelectedInventoryId = inventoryId;
        SelectedItem = LT.Items[_avatarPanelController.ActiveHero.Inventory[inventoryId].ItemId];

        WindowController.Instance.OpenChildWindow(WindowIdentifiers.ArmoryItemInformation, true, true, VisibleResourceBars.Current);
    }

    /// <summary>
    /// Sells item.
    /// </summary>
    public void SellItem()
    {
        if (_isProcessGoingOn)
        {
            return;
        }

        if (ShiftMouseRightButtonClicked)
        {
            if (LT.Items.ContainsKey(_avatarPanelController.ActiveHero.Inventory[SelectedInventoryId - 1].ItemId))
            {
                SelectedItem = LT.Items[_avatarPanelController.ActiveHero.Inventory[SelectedInventoryId - 1].ItemId];
            }

            SelectedInventoryId = SelectedInventoryId - 1;
        }
        else
        {
            if (LT.Items.ContainsKey(_avatarPanelController.ActiveHero.Inventory[SelectedInventoryId].ItemId))
            {
                SelectedItem = LT.Items[_avatarPanelController.ActiveHero.Inventory[SelectedInventoryId].ItemId];
            }

            SelectedInventoryId = SelectedInventoryId;
        }

        _isProcessGoingOn = true;
        // The sell window closes before the request is sent. The busy flag keeps a second sale
        // from starting until completion.
        WindowController.Instance.CloseChildWindow();

        _commonUIController.PreviousCrystal = LT.UserData.Crystal;
        _commonUIController.PreviousGold = LT.UserData.Gold;

        LT.Game.SellItemToArmoryCompleted += SellItemToArmoryCompleted;

        LT.Game.SellItemToArmory(SelectedItem.CharacterType, SelectedInventoryId);
    }

    /// <summary>
    /// Unsubscribes, clears the busy flag and keeps the inventory key reported back, all before
    /// branching on success.
    /// </summary>
    private void SellItemToArmoryCompleted(bool isSuccessful, CharacterData.CharacterTypes character, int inventoryId)
    {
        GoToVaultButton.gameObject.SetActive(false);

        LT.Game.SellItemToArmoryCompleted -= SellItemToArmoryCompleted;
        _isProcessGoingOn = false;
        _inventoryId = inventoryId;


        if (isSuccessful)
        {
            // Removing the handler before adding it means it is attached only once, even if an
            // earlier sale's animation never finished.
            CommonUIController.IncreaseCurrencyAnimationFinished -= SellItemOperations;

            // search inventory slot items that is selected for sell and remove.
            InventorySystemDragDropSlot slot = LT.InventorySystemRoot.InventorySlots.Find(s => s.ID == _inventoryId + 1);
            slot.ItemInfo = null;

            CommonUIController.IncreaseCurrencyAnimationFinished += SellItemOperations;
            _commonUIController.ReloadCurrencyPanel(CurrencyPanelAnimationTypes.IncreaseGold);
        }
        else
        {
            // The error screen is deferred with DoAfterFixedUpdate and shows LatestError.
            LT.DoAfterFixedUpdate(() => LegendaryTeam.Instance.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, LT.Game.LatestError, 0, 0,
                "InformationScreen_", true));
        }
    }

    private void SellItemOperations()
    {
        GoToVaultButton.gameObject.SetActive(LT.CurrentTutorialStep >= TutorialSteps.SellItem);
    }

    #endregion

   
    #region Renew Armory

    /// <summary>
    /// Reloads renewal price and make it visible and if time period is passed, allow free renewals.
    /// </summary>
    private void ReloadRenewalPrice()
    {
        if (LegendaryTeamUtils.LTDateTimeNow.Subtract(LT.UserData.LastShopRenewalTime).TotalHours >= LT.GameServerConstants.UserRenewShopItemsCoolDown)
        {
            PaidRenewalButton.gameObject.SetActive(false);
            FreeRenewalButton.Sprite.color = CommonUIController.CommonBgGreenColor;
            FreeRenewalButton.Label.color = CommonUIController.CommonLabelGreenColor;
            FreeRenewalButton.gameObject.SetActive(true);
            // The exclamation is raised only while the armory object isn't active in the
            // hierarchy.
            if (!LT.ArmoryController.gameObject.activeInHierarchy)
            {
                LT.MainMenuController.ArmoryExclamation.gameObject.SetActive(true);
            }
        }
        else
        {
            FreeRenewalButton.gameObject.SetActive(false);
            LT.MainMenuController.ArmoryExclamation.gameObject.SetActive(false);
            PaidRenewalButton.Sprite.color = CommonUIController.CommonBgNormalColor;
            PaidRenewalButton.Label.color = CommonUIController.CommonLabelNormalColor;
            PaidRenewalButton.gameObject.SetActive(true);
            PaidRenewalButton.Label.text = string.Format(Loc.Armory_Renew_, LT.GameServerConstants.UserRenewShopCostMultiplier);
            if (!_isTimerCoroutineWorking)
            {
                StartCoroutine("TimerCoroutine");
            }
        }
    }

    /// <summary>
    /// Determines whether free renewal is available or not.
    /// </summary>
    public bool IsFreeRenewAvailable()
    {
        if (LT.UserData == null)
        {
            return false;
        }
        return LegendaryTeamUtils.LTDateTimeNow.Subtract(LT.UserData.LastShopRenewalTime).TotalHours >= LT.GameServerConstants.UserRenewShopItemsCoolDown;
    }

    /// <summary>
    /// Renews armory items.
    /// </summary>
    public void RenewItems()
    {
        if (_isProcessGoingOn)
        {
            return;
        }
        _isProcessGoingOn = true;

        _commonUIController.PreviousCrystal = LT.UserData.Crystal;
        _commonUIController.PreviousGold = LT.UserData.Gold;

        LT.Game.RenewArmoryItemsCompleted += RenewArmoryItemsCompleted;

        LT.Game.RenewArmoryItems();
    }

    private void RenewArmoryItemsCompleted(bool isSuccessful)
    {
        LT.Game.RenewArmoryItemsCompleted -= RenewArmoryItemsCompleted;

        _isProcessGoingOn = false;
        if (isSuccessful)
        {
            _inventorySystemRoot.DisableSlotClick = true;
            GoToVaultButton.gameObject.SetActive(false);
            // GameObject.Find returns only active objects, so a renewal is treated as free when
            // the active free button is found by this exact name. In that case the store updates
            // at once; otherwise it updates after the crystal decrease animation.
            if (GameObject.Find("Button_RenewItems_ForFree") == null)
            {
                CommonUIController.DecreaseCurrencyAnimationFinished += RenewItemsOperations;
                _commonUIController.ReloadCurrencyPanel(CurrencyPanelAnimationTypes.DecreaseCrystal);
            }
            else
            {
                RenewItemsOperations();
            }
        }
        else if (LT.Game is OnlineMode)
        {
            WindowController.Instance.OpenChildWindow(WindowIdentifiers.InfoQuickAcquireCrystal, false, true, VisibleResourceBars.Current);
        }
        else
        {
            LT.DoAfterFixedUpdate(() => LegendaryTeam.Instance.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, LT.Game.LatestError, 0, 0,
                "InformationScreen_", true));
        }

    }

    /// <summary>
    /// Armory renew operations.
    /// </summary>
    private void RenewItemsOperations()
    {
        CommonUIController.DecreaseCurrencyAnimationFinished -= RenewItemsOperations;
        PlaceArmoryItems();
        ReloadRenewalPrice();
        _inventorySystemRoot.DisableSlotClick = false;
        GoToVaultButton.gameObject.SetActive(LT.CurrentTutorialStep >= TutorialSteps.SellItem);
    }



    #endregion

    #region Inventory

    /// <summary>
    /// Creates slots in the inventory and places items.
    /// </summary>
    private void InitializeInventory()
    {
        ClearSlots();
        PlaceInventorySlots();
    }

    /// <summary>
    /// Clears all slots in the inventory.
    /// </summary>
    private void ClearSlots()
    {
        foreach (var inventorySlot in _inventorySystemRoot.InventorySlots)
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
    /// Places equipped items correspond to their slots.
    /// </summary>
    private void PlaceInventorySlots()
    {
        if (_commonUIController.AvatarPanelController.ActiveHero == null ||
            _commonUIController.AvatarPanelController.ActiveHero.Inventory == null)
            return;

        Hero hero = _commonUIController.AvatarPanelController.ActiveHero;

        foreach (var i in hero.Inventory.Keys)
        {
            UserItem userItem = hero.Inventory[i];

            if (LT.Items.ContainsKey(userItem.ItemId))
            {
                Item item = LT.Items[userItem.ItemId];

                // For example, key 15 with 15 slots (indexes 0 to 14) is skipped.
                if (i >= _inventorySystemRoot.InventorySlots.Count)
                {
                    continue;
                }

                InventorySystemDragDropSlot slot = _inventorySystemRoot.InventorySlots[i];
                slot.ItemInfo = item;
                slot.ShowPrice = true;
                if (slot.SlotLockedSprite != null)
                {
                    slot.SlotLockedSprite.gameObject.SetActive(false);
                }
            }
            else
            {
                Debug.LogError("Error when placing inventory items...");
            }
        }
    }

    /// <summary>
    /// Called when expand inventory button pressed.
    /// </summary>
    private void OnExpandInventoryButtonPressed()
    {
        if (LT.UserData.MaximumInventorySlotSize >= LT.GameServerConstants.MaxNbOfInventorySlots)
        {
            return;
        }

        var fee = (LT.UserData.MaximumInventorySlotSize / 3 - 1) * LT.GameServerConstants.VaultExpandInventoryPriceGoldMultiplier;
        var crystalFee = (LT.UserData.MaximumInventorySlotSize / 3 - 1) * LT.GameServerConstants.VaultExpandInventoryPriceCrystalMultiplier;

        LT.InformationScreenController.PaymentTypeSelected += PaymentTypeSelected;
        WindowController.WindowClosed += ArmoryController_WindowClosed;
        LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.GoldOrCrystal, Loc.Armory_Do_you_want_to_expand_your_inventory_, fee, crystalFee, "InformationScreen_", true);
    }

    /// <summary>
    /// Drops both subscriptions and closes the screen before any early return, so a later press can
    /// subscribe again cleanly.
    /// </summary>
    private void PaymentTypeSelected(PaymentTypes paymentType)
    {
        WindowController.WindowClosed -= ArmoryController_WindowClosed;
        LT.InformationScreenController.PaymentTypeSelected -= PaymentTypeSelected;
        LT.InformationScreenController.CloseInformationScreen(false);

        if (_isAnimWorking)
        {
            return;
        }

        _isAnimWorking = true;

        _currentSelectedPaymentType = paymentType;

        ExpandInventory(_currentSelectedPaymentType);
    }

    /// <summary>
    /// Public and also called by the insufficient-gold retry; it doesn't check _isAnimWorking
    /// itself.
    /// </summary>
    public void ExpandInventory(PaymentTypes paymentType)
    {
        _commonUIController.PreviousCrystal = LT.UserData.Crystal;
        _commonUIController.PreviousGold = LT.UserData.Gold;

        LT.Game.ExpandInventoryCompleted += OnExpandInventoryCompleted;
        LT.Game.ExpandInventory(paymentType);
    }

    /// <summary>
    /// On success, clicks are disabled around the slot addition, the next price is shown, and the
    /// grid and scroll view are reset. _isAnimWorking stays set until ExpandInventoryOperations
    /// runs after the currency animation.
    /// </summary>
    private void OnExpandInventoryCompleted(bool isCompleted , PaymentTypes paymentType , int fee)
    {
        LT.Game.ExpandInventoryCompleted -= OnExpandInventoryCompleted;

        if (isCompleted)
        {
            CommonUIController.DecreaseCurrencyAnimationFinished += ExpandInventoryOperations;
            _inventorySystemRoot.DisableSlotClick = true;
            GoToVaultButton.gameObject.SetActive(false);

            LT.InventorySystemRoot.AddInventorySlots(InventorySlotsContainer);

            ReloadExpandPrice();

            _inventorySystemRoot.DisableSlotClick = false;

            if (LT.UserData.MaximumInventorySlotSize >= LT.GameServerConstants.MaxNbOfInventorySlots)
            {
                ExpandInventoryButton.gameObject.SetActive(false);
            }

            var currencyAnimation = paymentType == PaymentTypes.Gold
                 ? CurrencyPanelAnimationTypes.DecreaseGold
                 : CurrencyPanelAnimationTypes.DecreaseCrystal;
            _commonUIController.ReloadCurrencyPanel(currencyAnimation);

            InventorySlotsContainer.GetComponent<UIGrid>().repositionNow = true;
            InventorySlotsContainer.parent.transform.GetComponent<UIScrollView>().ResetPosition();
            InventorySlotsContainer.parent.transform.GetComponent<UIScrollView>().UpdateScrollbars();
            // After the scroll view update, the bar is moved to value 1, one end of its range.
            InventoryScrollBar.value = 1;

        }
        else
        {
            if (LT.Game is OnlineMode)
            {
                // Uses the same gold formula as the button handler, applied to the current slot
                // size, so GoldNeeded is that fee minus the current gold.
                var fee1 = (LT.UserData.MaximumInventorySlotSize / 3 - 1) * LT.GameServerConstants.VaultExpandInventoryPriceGoldMultiplier;

                switch (_currentSelectedPaymentType)
                {
                    case PaymentTypes.Gold:
                        LT.InsufficentGold.GoldNeeded = fee1 - LT.UserData.Gold;
                        LT.InsufficentGold.DoIfUserBuysGold = () => ExpandInventory(PaymentTypes.Gold);
                        LT.DoAfterFixedUpdate(() => WindowController.Instance.OpenChildWindow(WindowIdentifiers.InsufficentFunds,
                                                              false, true,
                                                              VisibleResourceBars.Current));
                        break;
                    case PaymentTypes.Crystal:
                        LT.DoAfterFixedUpdate(() => WindowController.Instance.OpenChildWindow(WindowIdentifiers.InfoQuickAcquireCrystal, false, true,
                                                              VisibleResourceBars.Current));
                        break;
                }

            }
            else
            {
                LT.DoAfterFixedUpdate(() => LegendaryTeam.Instance.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, LT.Game.LatestError, 0, 0,
                "InformationScreen_", true));
            }

            // A failure frees the next expansion at once; a success waits for the animation
            // handler.
            _isAnimWorking = false;
        }

        // Balances are snapshotted again after either outcome.
        _commonUIController.PreviousCrystal = LT.UserData.Crystal;
        _commonUIController.PreviousGold = LT.UserData.Gold;
    }
    private void ExpandInventoryOperations()
    {
        CommonUIController.DecreaseCurrencyAnimationFinished -= ExpandInventoryOperations;
        GoToVaultButton.gameObject.SetActive(LT.CurrentTutorialStep >= TutorialSteps.SellItem);
        _isAnimWorking = false;
    }

    /// <summary>
    /// Clears the buy busy flag whatever isSuccessfull says and detaches itself, which lets a
    /// retried BuyItem send its request.
    /// </summary>
    private void ArmoryController_ExhangeCrystalsForGoldCompleted(bool isSuccessfull)
    {
        LT.Game.ExchangeCrystalsForGoldCompleted -= ArmoryController_ExhangeCrystalsForGoldCompleted;
        _isProcessGoingOn = false;
    }



    /// <summary>
    /// When the information screen closes, both expansion subscriptions are dropped, so the next
    /// button press doesn't attach them twice.
    /// </summary>
    private void ArmoryController_WindowClosed(WindowData windowData)
    {
        if (windowData.WindowIdentifier != WindowIdentifiers.InformationScreenCommon)
        {
            return;
        }

        WindowController.WindowClosed -= ArmoryController_WindowClosed;
        LT.InformationScreenController.PaymentTypeSelected -= PaymentTypeSelected;
    }

    /// <summary>
    /// Uses the same formula as OnExpandInventoryButtonPressed, formatted with "n0" (no decimals,
    /// group separators). For example, 12 slots and a crystal multiplier of 10 show 30.
    /// </summary>
    private void ReloadExpandPrice()
    {
        ExpandInventoryCrystalLabel.text = ((LT.UserData.MaximumInventorySlotSize / 3 - 1) * LT.GameServerConstants.VaultExpandInventoryPriceCrystalMultiplier).ToString("n0");
        ExpandInventoryGoldLabel.text = ((LT.UserData.MaximumInventorySlotSize / 3 - 1) * LT.GameServerConstants.VaultExpandInventoryPriceGoldMultiplier).ToString("n0");
    }

    #endregion
}
