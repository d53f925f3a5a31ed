/*
 * Drives one inventory, equipment or store slot in an NGUI interface: it shows the slot's item
 * icon, price and rank, and lets the player drag that item to another slot. When a drag starts,
 * the slot hands its item and icon to the shared InventorySystemRoot, whose floating sprite
 * follows the pointer, and then empties itself. On release, ItemDragDropControls checks the
 * target. A valid move is sent to the server through LT.Game.MoveInventoryItem, and
 * Game_MoveInventoryItemCompleted then either swaps the two slots' items or puts the item back.
 * Every slot shares its drag state through the root (IsDragInProcess, CancelDragProcess,
 * DraggedItemInfo, TargetItemInfo), and OnDragDropStart must run before the move and release
 * handlers, because it sets mTouchID and mRoot.
 */
using System;
using Assets.Dranolio.PanLog;
using LegendaryLibrary.Models.Documents.User;
using LegendaryLibrary.Models.General.ItemData;
using LegendaryLibrary.Photon.Operations;
using UnityEngine;

public class InventorySystemDragDropSlot : MonoBehaviour
{
    #region Variables

    private readonly PanLog _log = new PanLog("InventorySystemDragDrop", DebugLevels.Error);

    /// <summary>
    /// Chosen in the inspector, this decides which gestures may start a drag in OnDragStart.
    /// Horizontal and Vertical reject the wrong dominant direction, and PressAndHold needs a
    /// one-second hold. None instead refuses to drag an empty slot.
    /// </summary>
    public Restrictions Restriction;

    /// <summary>
    /// Selects the drag rules in ItemDragDropControls and the branch taken in OnDragDropStart and
    /// SetPriceLabels.
    /// </summary>
    public SlotTypes SlotType;
    /// <summary>
    /// Copied from ItemInfo whenever a non-null item is assigned and kept when the item is cleared.
    /// A slot emptied at drag start therefore still reports the dragged item's type.
    /// </summary>
    public ItemTypes ItemType;
    /// <summary>
    /// Used together with ItemType to find the matching equipment slot when dragging out of
    /// Storage.
    /// </summary>
    public EquipmentSlotPlaces EquipmentSlotPlace;

    public UISprite HeroIcon;
    public UISprite RankLeagueSprite;
    public UILabel RankLabel;
    public UISprite SlotIconBack;
    public UISprite SlotIconFront;
    public UISprite SlotBackgroundSprite;
    public UISprite SlotLockedSprite;
    public UILabel GoldLabel;
    public UILabel CrystalLabel;

    /// <summary>
    /// Slot index used in server requests. Inventory slots send ID - 1 and equipment slots send -ID
    /// - 1 (see OnDragDropRelease).
    /// </summary>
    public int ID;
    /// <summary>
    /// Marks a slot with no icon of its own. Awake skips the icon lookup, and click, press, drag,
    /// registration and icon refresh are all ignored for it.
    /// </summary>
    public bool IsColliderOnly;

    public Texture2D MouseCursorTexture2D;
    public Texture2D DefaultMouseCursorTexture2D;

    private bool _showPrice;

    /// <summary>
    /// Flat price shown for items of class Epic or higher in place of their gold price.
    /// </summary>
    private readonly int _PvPitemPrice = 25;

    /// <summary>
    /// Shift state is tracked across frames because Update only sees key down and key up events.
    /// </summary>
    private bool _shiftPressed = false;
    private bool _keyboardCombinationCatched = false;

    /// <summary>
    /// int.MinValue means this slot owns no drag. OnDragDropStart stores the active touch here, and
    /// OnDrag and OnDragEnd ignore every other touch.
    /// </summary>
    protected int mTouchID = int.MinValue;

    protected Transform mTrans;
    protected Collider mCollider;
    protected UISprite mSprite;
    protected UIRoot mRoot;
    protected UIGrid mGrid;
    protected UITable mTable;
    /// <summary>
    /// Real time of the last press, compared in OnDragStart for PressAndHold.
    /// </summary>
    protected float mPressTime;
    protected UIDragScrollView mDragScrollView;

    /// <summary>
    /// Shared root taken from LT in Awake. It carries the floating dragged sprite, the dragged and
    /// target items, and the drag flags for all slots.
    /// </summary>
    protected InventorySystemRoot InventorySystemRoot;
    protected Item DraggedItem;
    protected Item TargetItem;

    /// <summary>
    /// Target slot remembered between the MoveInventoryItem request and its completion callback.
    /// </summary>
    private InventorySystemDragDropSlot _surfaceScript;
    private LegendaryTeam _lt;
    private Item _itemInfo;

    /// <summary>
    /// Static events, so they fire for a drag on any slot, and subscribers receive no sender.
    /// </summary>
    public static event Action DragDropStarted;
    public static event Action DragDropEnded;

    #endregion

    #region Properties

    public LegendaryTeam LT
    {
        // Resolved from LegendaryTeam.Instance on first access and cached after that.
        get { return _lt ?? (_lt = LegendaryTeam.Instance); }
    }

    public bool ShowPrice
    {
        get
        {
            return _showPrice;
        }
        // Setting the flag refreshes the labels at once rather than on the next item change.
        set
        {
            _showPrice = value;

            if (_showPrice)
            {
                SetPriceLabels();
            }
            else
            {
                ClearPriceLabels();
            }
        }
    }

    public Item ItemInfo
    {
        get
        {
            return _itemInfo;
        }
        // Each assignment refreshes the slot. It hides HeroIcon, clears the price labels when the
        // item is null, redraws the icons unless the slot is collider-only, and reapplies prices
        // when ShowPrice is on. SwapSlotInformations relies on this, so moved items redraw without
        // further calls.
        set
        {
            _itemInfo = value;

            if (_itemInfo != null)
            {
                ItemType = _itemInfo.ItemType;

                if (HeroIcon != null)
                {
                    HeroIcon.gameObject.SetActive(false);
                }
            }
            else
            {
                if (HeroIcon != null)
                {
                    HeroIcon.gameObject.SetActive(false);
                }

                ClearPriceLabels();
            }

            if (!IsColliderOnly)
            {
                SetSlotIcons(_itemInfo);
            }

            if (ShowPrice)
            {
                SetPriceLabels();
            }
        }
    }

    public bool MarkSlot
    {
        // Write-only highlight. It needs SlotBackgroundSprite assigned and takes the marked color
        // from the root.
        set
        {
            if (value)
            {
                SlotBackgroundSprite.spriteName = "bg-box-default-selected";
                SlotBackgroundSprite.color = InventorySystemRoot.MarkedSlotBackgroundColor;
            }
            else
            {
                SlotBackgroundSprite.spriteName = "bg-box-default";
                SlotBackgroundSprite.color = Color.white;
            }
        }
    }

    #endregion

    #region Built-in Functions

    /// <summary>
    /// Non-collider slots need a child named "Icon_Item" with a UISprite. LT.InventorySystemRoot
    /// must already exist when this runs, because OnEnable uses it.
    /// </summary>
    protected virtual void Awake()
    {
        mTrans      = transform;
        mCollider   = GetComponent<Collider>();

        if (!IsColliderOnly)
        {
            mSprite         = mTrans.FindChild("Icon_Item").GetComponent<UISprite>();
            mDragScrollView = GetComponent<UIDragScrollView>();
        }

        InventorySystemRoot = LT.InventorySystemRoot;
    }

    /// <summary>
    /// Registers with the root every time the slot is enabled.
    /// </summary>
    void OnEnable()
    {
        if (IsColliderOnly)
            return;

        InventorySystemRoot.RegisterItem(this);
    }

    /// <summary>
    /// When ForcedSlotToClick is set, only that slot reacts. Slots with no item never raise
    /// SlotPressed.
    /// </summary>
    void OnClick()
    {
        if (IsColliderOnly ||
            InventorySystemRoot.DisableSlotClick ||
            (SlotType == SlotTypes.Storage && InventorySystemRoot.DisableSellItemClick) ||
            (SlotType == SlotTypes.Store && InventorySystemRoot.DisableBuyItemClick) ||
            (InventorySystemRoot.ForcedSlotToClick != null && this != InventorySystemRoot.ForcedSlotToClick))
            return;

        if (ItemInfo != null)
        {
            InventorySystemRoot.FireSlotPressed(ID, SlotType, this);
        }
    }

    /// <summary>
    /// Runs on every slot each frame and only relays mouse input to the controller of the open
    /// window.
    /// </summary>
    void Update()
    {
        // Is the game in the Armory or Vault Window
        switch (LT.CurrentWindow)
        {
            case LegendaryTeamWindows.Armory:
                // The flag is cleared at the start of every Armory frame, so a Shift plus
                // right-click can be caught again on a later frame.
                _keyboardCombinationCatched = false;

                if (!_keyboardCombinationCatched)
                {
                    if (Input.GetKeyDown(KeyCode.LeftShift) || Input.GetKeyDown(KeyCode.RightShift))
                        _shiftPressed = true;

                    if (Input.GetKeyUp(KeyCode.LeftShift) || Input.GetKeyUp(KeyCode.RightShift))
                        _shiftPressed = false;

                    // Is Mouse Right Key Down
                    if (Input.GetMouseButtonDown(1))
                    {
                        if (_shiftPressed)
                        {
                            LT.ArmoryController.ShiftMouseRightButtonClicked = true;
                            _keyboardCombinationCatched = true;
                        }
                    }
                }
            
                break;

            // In the Vault, a right-click sets the controller flag and a left-click clears it.
            case LegendaryTeamWindows.Vault:

                // Is Mouse Right Key Down
                if (Input.GetMouseButtonDown(1))
                {
                    LT.VaultController.MouseRightButtonClicked = true;
                }

                // Is Mouse Left Button Down
                else if (Input.GetMouseButtonDown(0))
                {
                    LT.VaultController.MouseRightButtonClicked = false;
                }
                break;
        }
    }

    /// <summary>
    /// Restores the default cursor on both press and release. The press time feeds the PressAndHold
    /// check.
    /// </summary>
    void OnPress(bool isPressed)
    {
        if (IsColliderOnly)
            return;

        if (isPressed)
        {
            Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
            mPressTime = RealTime.time;
        }
        else
        {
            Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
        }
    }

    /// <summary>
    /// A second drag is refused while mTouchID holds a touch. With Horizontal, a total delta of (3,
    /// 10) returns because the vertical movement is larger. With PressAndHold, a press at 5.0 s and
    /// a drag at 5.6 s returns, since 6.0 &gt; 5.6. The empty-slot check applies only when
    /// Restriction is None.
    /// </summary>
    void OnDragStart()
    {
        if (!enabled || mTouchID != int.MinValue)
            return;

        if (Restriction != Restrictions.None)
        {
            if (Restriction == Restrictions.Horizontal)
            {
                Vector2 totalDelta = UICamera.currentTouch.totalDelta;
                if (Mathf.Abs(totalDelta.x) < Mathf.Abs(totalDelta.y))
                    return;
            }
            else if (Restriction == Restrictions.Vertical)
            {
                Vector2 totalDelta = UICamera.currentTouch.totalDelta;
                if (Mathf.Abs(totalDelta.x) > Mathf.Abs(totalDelta.y))
                    return;
            }
            else if (Restriction == Restrictions.PressAndHold)
            {
                if (mPressTime + 1f > RealTime.time)
                    return;
            }
        }
        else if (IsSlotEmpty(this))
            return;

        OnDragDropStart();
    }

    void OnDrag(Vector2 delta)
    {
        if (!enabled || mTouchID != UICamera.currentTouchID)
            return;

        // Converts the screen-pixel delta into UIRoot units with the mRoot found at drag start.
        OnDragDropMove(delta * mRoot.pixelSizeAdjustment);
    }

    void OnDragEnd()
    {
        if (!enabled || mTouchID != UICamera.currentTouchID)
            return;

        // The object under the pointer becomes the drop surface.
        OnDragDropRelease(UICamera.hoveredObject);
    }

    #endregion

    #region DragDrop Functions

    /// <summary>
    /// IsDragInProcess is shared by all slots, so only one drag runs at a time. Turning off the
    /// collider and scroll view keeps the source slot from reacting to the pointer while its item
    /// is carried.
    /// </summary>
    protected virtual void OnDragDropStart()
    {
        if (IsColliderOnly ||
            InventorySystemRoot.DisableDragDrop ||
            (InventorySystemRoot.ForcedSlotToClick != null && this != InventorySystemRoot.ForcedSlotToClick) ||
            InventorySystemRoot.IsDragInProcess)
            return;

        _log.Warning("Drag Drop Started");

        // Notify something about the changes
        FireDragDropStarted();

        InventorySystemRoot.CurrentSelectedSlot = this;

        InventorySystemRoot.IsDragInProcess = true;

        if (mDragScrollView != null)
        {
            mDragScrollView.enabled = false;
        }

        if (mCollider != null)
        {
            mCollider.enabled = false;
        }

        mTouchID    = UICamera.currentTouchID;
        mRoot       = NGUITools.FindInParents<UIRoot>(mTrans);

        switch (SlotType)
        {
            // Dragging out of equipment highlights the inventory slots that could take the item:
            // empty ones and ones holding the same item type.
            case SlotTypes.Equipment:
                if (InventorySystemRoot.InventorySlots != null)
                {
                    foreach (var itemSlot in InventorySystemRoot.InventorySlots)
                    {
                        if (itemSlot.ItemInfo == null || (itemSlot.ItemInfo != null && itemSlot.ItemType == ItemType))
                        {
                            itemSlot.MarkSlot = true;
                        }
                        else
                        {
                            itemSlot.MarkSlot = false;
                        }
                    }
                }

                InventorySystemRoot.FireSlotDragStarted(this);
                break;

            case SlotTypes.Storage:
                if (InventorySystemRoot.EquipmentSlots != null && InventorySystemRoot.EquipmentSlots.Count > 0)
                {
                    // List.Find returns null when no equipment slot matches both type and place,
                    // so MarkedSlot can become null.
                    var sameSlot = InventorySystemRoot.EquipmentSlots.Find(s => s.ItemType == ItemType && s.EquipmentSlotPlace == EquipmentSlotPlace);
                    InventorySystemRoot.MarkedSlot = sameSlot;

                    InventorySystemRoot.FireSlotDragStarted(this, sameSlot);
                }
                else InventorySystemRoot.FireSlotDragStarted(this);

                break;

            case SlotTypes.Store:
                // Reset The Parameter in order to block some actions depending on it
                InventorySystemRoot.CancelDragProcess = false;

                // If Item is belongs to other hero then:
                if (ItemInfo.CharacterType != InventorySystemRoot.AvatarPanelController.ActiveHero.Character.CharacterType)
                {
                    Button_AvatarPanel_AvatarIcon tempHeroItem = null;

                    // Change the Avatar Icon State to show Hero Items
                    if ((!LT.Heroes[(int)ItemInfo.CharacterType].IsOnParty &&
                        InventorySystemRoot.AvatarPanelController.CurrentAvatarPanelState == AvatarPanelStates.ActiveHeroes) ||
                        (LT.Heroes[(int)ItemInfo.CharacterType].IsOnParty &&
                        InventorySystemRoot.AvatarPanelController.CurrentAvatarPanelState == AvatarPanelStates.InActiveHeroes))
                    {
                        InventorySystemRoot.AvatarPanelController.ChangeAvatarIcons();
                    }

                    // Find Avatar Button By Hero ID
                    foreach (var avatarIcon in InventorySystemRoot.AvatarPanelController.AvatarIcons)
                    {
                        // The owner's icon is found by comparing HeroId with the integer value of
                        // the item's CharacterType.
                        if (avatarIcon.HeroId == (int)ItemInfo.CharacterType)
                        {
                            tempHeroItem = avatarIcon;
                            break;
                        }
                    }

                    // Set The Current Avatar Index and Refresh the Avatar Panel
                    if (tempHeroItem != null)
                    {
                        InventorySystemRoot.AvatarPanelController.ActiveAvatarIndex = tempHeroItem.Index;
                    }
                }

                // Item is belongs to the active Hero
                if (ItemInfo.CharacterType == InventorySystemRoot.AvatarPanelController.ActiveHero.Character.CharacterType)
                {
                    foreach (var inventorySlot in InventorySystemRoot.InventorySlots)
                    {
                        if (inventorySlot.ItemInfo == null)
                        {
                            inventorySlot.MarkSlot = true;
                        }
                        else
                        {
                            inventorySlot.MarkSlot = false;
                        }
                    }
                }

                // Heroes is indexed by the integer value of CharacterType.
                var itemOwner = LT.Heroes[(int)ItemInfo.CharacterType];

                // If Inventory is full. Alert the user
                if (itemOwner.Inventory.Count >= LT.UserData.MaximumInventorySlotSize)
                {
                    string msg = string.Format("{0} inventory is full!", itemOwner.Character.CharacterType);
                    _log.Error(msg);

                    InventorySystemRoot.DraggedItemInfo = ItemInfo;
                    InventorySystemRoot.RootSprite.atlas = mSprite.atlas;
                    InventorySystemRoot.RootSprite.spriteName = mSprite.spriteName;
                    OnDragDropRelease(UICamera.hoveredObject);
                    InventorySystemRoot.FireSlotDragStarted(this);

                    LT.Game.LatestError = ErrorCode.HeroInventoryFull.ToString();
                    LT.ShowErrorScreen();
                    return;
                }
                // Else Continue To the Operation
                else
                {
                    InventorySystemRoot.FireSlotDragStarted(this);
                }

                break;
        }

        // If we are done with over all operation of the slot than;
        if (InventorySystemRoot != null)
        {
            InventorySystemRoot.DraggedItemInfo = ItemInfo;
            InventorySystemRoot.RootSprite.atlas = mSprite.atlas;
            InventorySystemRoot.RootSprite.spriteName = mSprite.spriteName;
            InventorySystemRoot.mTransform.position = mTrans.position;
            InventorySystemRoot.RootSprite.MarkAsChanged();
        }

        ItemInfo = null;
    }

    /// <summary>
    /// The floating sprite stops following the pointer once the root sets CancelDragProcess.
    /// </summary>
    protected virtual void OnDragDropMove(Vector3 delta)
    {
        if (IsColliderOnly ||
            InventorySystemRoot.DisableDragDrop ||
            InventorySystemRoot.CancelDragProcess ||
            (InventorySystemRoot.ForcedSlotToClick != null && this != InventorySystemRoot.ForcedSlotToClick))
            return;

        InventorySystemRoot.mTransform.localPosition += delta;
    }

    /// <summary>
    /// DragDropEnded is raised before any check, so listeners hear it even when the release is
    /// rejected.
    /// </summary>
    public virtual void OnDragDropRelease(GameObject surface)
    {
        _log.Warning("Drag Drop Finished");

        FireDragDropEnded();

        // Is this belongs to the scene buttons or is forced slot null
        if (IsColliderOnly ||
            InventorySystemRoot == null ||
            InventorySystemRoot.DisableDragDrop ||
            (InventorySystemRoot.ForcedSlotToClick != null && this != InventorySystemRoot.ForcedSlotToClick))
        {
            // A blocked release puts the carried item back into this slot.
            RestoreMouseItemToSlot();

            // Notify something about the changes
            InventorySystemRoot.FireSlotReleased();

            return;
        }

        // Frees the touch and the collider so the slot can be dragged again.
        mTouchID = int.MinValue;

        if (mCollider != null)
        {
            mCollider.enabled = true;
        }

        // A cancelled drag restores scrolling and the drag flag, notifies listeners and goes no
        // further.
        if (InventorySystemRoot.CancelDragProcess)
        {
            if (mDragScrollView != null)
            {
                mDragScrollView.enabled = true;
            }

            InventorySystemRoot.IsDragInProcess = false;

            // Notify something about the changes
            InventorySystemRoot.FireSlotReleased();

            return;
        }

        // Reset Marked Slot as not marked
        InventorySystemRoot.MarkedSlot = null;

        // Only a surface inside a UIDragDropContainer counts as a drop target. Anything else sends
        // the item back to this slot.
        var container = surface ? NGUITools.FindInParents<UIDragDropContainer>(surface) : null;

        // If Container is not Null
        if (container != null)
        {
            _log.Write("Container is not Null");

            // If Target is Not Slot then This slot
            var surfaceScriptComponent = surface.GetComponent<InventorySystemDragDropSlot>() ?? this;

            var operationResult = ItemDragDropControls(surfaceScriptComponent);

            // If operation is no eligible to proceed than
            if (!operationResult)
            {
                // Restore if mouse has an dragged Item info
                if (InventorySystemRoot.DraggedItemInfo != null)
                {
                    RestoreMouseItemToSlot();
                }

                InventorySystemRoot.IsDragInProcess = false;

                // Is inventory to store operation than to cancel all and do store icon operations
                if ((SlotType == SlotTypes.Store && surfaceScriptComponent.SlotType == SlotTypes.Storage) ||
                    (SlotType == SlotTypes.Storage && surfaceScriptComponent.SlotType == SlotTypes.Store))
                {
                    InventorySystemRoot.FireDoStoreSlotOperations(this, surfaceScriptComponent);
                }

                // Notify something about the changes
                InventorySystemRoot.FireSlotReleased();

                return;
            }

            // Block changing an item to scene start (waiting battle service)
            if (!LT.CanChangeItem && surfaceScriptComponent.SlotType == SlotTypes.Storage)
            {
                surfaceScriptComponent = this;
            }

            // Index example: inventory slot ID 4 is sent as 3, and equipment slot ID 2 becomes -2
            // and is sent as -3.
            var moveFromWhereSlotType = SlotType == SlotTypes.Equipment ? ItemPlace.Equipment : ItemPlace.Inventory;
            var moveFromWhereIndex    = moveFromWhereSlotType == ItemPlace.Inventory ? ID : -ID;

            var moveToWhereSlotType = surfaceScriptComponent.SlotType == SlotTypes.Equipment ? ItemPlace.Equipment : ItemPlace.Inventory;
            var moveToWhereIndex    = moveToWhereSlotType == ItemPlace.Inventory ? surfaceScriptComponent.ID : -surfaceScriptComponent.ID;

            _surfaceScript = surfaceScriptComponent;
            // Records the target's current item so that it can be swapped into this slot on
            // success.
            InventorySystemRoot.TargetItemInfo = _surfaceScript.ItemInfo;

            // You are trying to move an item between inventory and equipment
            if (SlotType != _surfaceScript.SlotType)
            {
                // Notify something about the changes
                InventorySystemRoot.FireEquipmentSlotChanged(this, _surfaceScript);
            }

            // The handler unsubscribes itself when called, so each request is answered once.
            LT.Game.MoveInventoryItemCompleted += Game_MoveInventoryItemCompleted;

            // The move is always made on behalf of the active hero.
            LT.Game.MoveInventoryItem(LT.CommonUIController.AvatarPanelController.ActiveHero.Character.CharacterType, moveFromWhereSlotType, moveFromWhereIndex - 1, moveToWhereSlotType, moveToWhereIndex - 1);
        }
        else
        {
            RestoreMouseItemToSlot();

            // Notify something about the changes
            InventorySystemRoot.FireSlotReleased();
        }

        // Scrolling and the drag flag are restored as soon as the request is sent, without waiting
        // for the server reply.
        if (mDragScrollView != null)
        {
            mDragScrollView.enabled = true;
        }

        InventorySystemRoot.IsDragInProcess = false;
    }

    /// <summary>
    /// On success, this slot takes the target's old item and the target takes the dragged item,
    /// then the floating sprite is cleared. On failure, the dragged item returns here.
    /// </summary>
    void Game_MoveInventoryItemCompleted(bool isSuccessful)
    {
        _log.Write("Move Inventory Item Completed : Is Successful : " + isSuccessful);

        LT.Game.MoveInventoryItemCompleted -= Game_MoveInventoryItemCompleted;

        if (isSuccessful)
        {
            SwapSlotInformations(_surfaceScript);

            InventorySystemRoot.RootSprite.spriteName = string.Empty;

            // Notify something about the changes
            InventorySystemRoot.FireSlotReleased(true);
        }
        else
        {
            RestoreMouseItemToSlot();

            // Notify something about the changes
            InventorySystemRoot.FireSlotReleased();
        }
    }

    /// <summary>
    /// Setting TargetItemInfo to the dragged item makes SwapSlotInformations(null) put it back in
    /// this slot and clear both root fields. The icon name is then taken back from the floating
    /// sprite, which is cleared.
    /// </summary>
    protected virtual void RestoreMouseItemToSlot()
    {
        InventorySystemRoot.TargetItemInfo = InventorySystemRoot.DraggedItemInfo;
        SwapSlotInformations(null);

        mSprite.spriteName = InventorySystemRoot.RootSprite.spriteName;
        InventorySystemRoot.RootSprite.spriteName = string.Empty;

        if (ShowPrice)
        {
            SetPriceLabels();
        }
    }

    /// <summary>
    /// Returns whether a drop may go to the server. A Store source is never allowed. Storage to
    /// Equipment needs equal ItemType. Equipment to Storage needs an empty target or the same type.
    /// Storage to Store is refused. Within one slot type, only Storage to Storage passes. Other
    /// cross-type pairs, such as Equipment to Store, reach the final true.
    /// </summary>
    protected virtual bool ItemDragDropControls(InventorySystemDragDropSlot surfaceScript)
    {
        // If operation is an inter dragging operation
        if (SlotType != surfaceScript.SlotType)
        {
            // Is this Slot Store Inventory, Than it is not allowed to equip, trash or etc...
            if (SlotType == SlotTypes.Store)
            {
                return false;
            }

            // If Operation is an Equip Operation
            if (SlotType == SlotTypes.Storage && (surfaceScript.SlotType == SlotTypes.Equipment))
            {
                // If the dragged item fits the target equipment slot
                if (surfaceScript.ItemType == ItemType)
                {
                    return true;
                }

                return false;
            }

            // If Operation is an Unequip Operation
            if (SlotType == SlotTypes.Equipment && surfaceScript.SlotType == SlotTypes.Storage)
            {
                // If Drag to a full slot Or Types are not identical
                if (!IsSlotEmpty(surfaceScript) && (ItemType != surfaceScript.ItemType))
                {
                    return false;
                }

                // The target takes the dragged item's type before the move, so its ItemType
                // already matches once it is filled.
                surfaceScript.ItemType = ItemType;
            }
            else if (SlotType == SlotTypes.Storage && surfaceScript.SlotType == SlotTypes.Store)
            {
                return false;
            }
        }
        else if (SlotType == SlotTypes.Equipment || SlotType == SlotTypes.Store)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// A slot counts as empty exactly when its ItemInfo is null.
    /// </summary>
    protected bool IsSlotEmpty(InventorySystemDragDropSlot slotScript)
    {
        if (slotScript.ItemInfo == null)
            return true;

        return false;
    }

    /// <summary>
    /// This slot takes the root's TargetItemInfo, and the given slot, if any, takes
    /// DraggedItemInfo. Both root fields are cleared afterwards, so each swap uses them once.
    /// </summary>
    protected void SwapSlotInformations(InventorySystemDragDropSlot targetSlotScript)
    {
        ItemInfo = InventorySystemRoot.TargetItemInfo;

        if (targetSlotScript != null)
        {
            targetSlotScript.ItemInfo = InventorySystemRoot.DraggedItemInfo;
        }

        InventorySystemRoot.DraggedItemInfo = null;
        InventorySystemRoot.TargetItemInfo = null;
    }

    #endregion

    #region Slot Funcs

    /// <summary>
    /// A null item clears the sprite and hides both overlays. Otherwise the utilities write the
    /// icon into mSprite and set up the overlays. mSprite must exist, which the ItemInfo setter
    /// ensures by skipping collider-only slots.
    /// </summary>
    public void SetSlotIcons(Item itemInfo)
    {
        if (itemInfo == null)
        {
            mSprite.spriteName = string.Empty;
            mSprite.atlas = null;

            if (SlotIconBack != null && SlotIconBack.gameObject != null)
            {
                SlotIconBack.gameObject.SetActive(false);
            }

            if (SlotIconFront != null && SlotIconFront.gameObject != null)
            {
                SlotIconFront.gameObject.SetActive(false);
            }
        }
        else
        {
            LegendaryTeamUtils.GetAndSetItemIcon(itemInfo, ref mSprite);

            LegendaryTeamUtils.SlotIconControl(itemInfo, mSprite, SlotIconBack, SlotIconFront, null);
        }

        mSprite.MarkAsChanged();
    }

    /// <summary>
    /// Only Epic items show a rank. The league sprite name is "crystal" followed by the formatted
    /// league value.
    /// </summary>
    public void SetRankLabel()
    {
        // Is The current slot is a scene item slot
        if (RankLabel == null)
            return;

        if (ItemInfo != null && ItemInfo.ItemClass == ItemClasses.Epic)
        {
            RankLeagueSprite.spriteName = string.Format("crystal{0}", CalculateItemLeague(ItemInfo.Level));
            RankLabel.text = CalculateItemRank(ItemInfo.Level).ToString();
            RankLabel.gameObject.SetActive(true);
        }
        else
        {
            RankLabel.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Only turns the lock on, and ClearBlackOut turns it off. Example: item level 30 gives league
    /// value 5 and rank 20, so a user in league value 5 at rank 10 is locked, because 10 &lt; 20
    /// within the same league.
    /// </summary>
    public void SetItemBlackOut(int userRank, Leagues userLeague)
    {
        if (ItemInfo == null || ItemInfo.ItemClass != ItemClasses.Epic)
            return;

        // If the User's League is not enough show the blackout sprite
        if (userLeague < CalculateItemLeague(ItemInfo.Level) ||
            (userRank < CalculateItemRank(ItemInfo.Level) && userLeague <= CalculateItemLeague(ItemInfo.Level)))
        {
            SlotLockedSprite.gameObject.SetActive(true);
        }
    }

    public void ClearBlackOut()
    {
        SlotLockedSprite.gameObject.SetActive(false);
    }

    /// <summary>
    /// Gives a rank from 1 to 25: level 30 gives 20, level 50 gives 25.
    /// </summary>
    public int CalculateItemRank(int itemLevel)
    {
        return 25 - itemLevel % 25;
    }

    /// <summary>
    /// Integer division groups levels in steps of 25: levels 30 and 49 give 5, and level 50 gives
    /// 10.
    /// </summary>
    public Leagues CalculateItemLeague(int itemLevel)
    {
        return (Leagues)(itemLevel / 25 * 5);
    }

    /// <summary>
    /// Storage slots show a sell price, for example gold 150 with a ratio of 0.5 gives 75, rounded
    /// down. Store slots show gold when Credit is 0 and crystals otherwise. Epic or higher items
    /// use the flat price in both gold cases. The game object is activated for any slot type.
    /// </summary>
    public void SetPriceLabels()
    {
        if (ItemInfo == null)
            return;

        if (SlotType == SlotTypes.Storage)
        {
            GoldLabel.text = ItemInfo.ItemClass >= ItemClasses.Epic
                ? _PvPitemPrice.ToString("n0")
                : Math.Floor(ItemInfo.Price.Gold*LT.GameServerConstants.SellToBuyPriceCutRatio).ToString("n0");
            GoldLabel.gameObject.SetActive(true);
            CrystalLabel.gameObject.SetActive(false);
        }
        else if (SlotType == SlotTypes.Store)
        {
            if (ItemInfo.Price.Credit == 0)
            {
                GoldLabel.text = ItemInfo.ItemClass >= ItemClasses.Epic
                    ? _PvPitemPrice.ToString("n0")
                    : ItemInfo.Price.Gold.ToString("n0");
                GoldLabel.gameObject.SetActive(true);
                CrystalLabel.gameObject.SetActive(false);
            }
            else
            {
                CrystalLabel.text = ItemInfo.Price.Credit.ToString("n0");
                CrystalLabel.gameObject.SetActive(true);
                GoldLabel.gameObject.SetActive(false);
            }
        }

        gameObject.SetActive(true);
    }

    /// <summary>
    /// Does nothing unless both labels are assigned.
    /// </summary>
    public void ClearPriceLabels()
    {
        if (GoldLabel != null && CrystalLabel != null)
        {
            GoldLabel.gameObject.SetActive(false);
            CrystalLabel.gameObject.SetActive(false);
        }
    }

    #endregion

    #region Events

    /// <summary>
    /// Checked for null because an event with no subscribers is null.
    /// </summary>
    private void FireDragDropStarted()
    {
        if (DragDropStarted != null)
        {
            DragDropStarted();
        }
    }

    private void FireDragDropEnded()
    {
        if (DragDropEnded != null)
        {
            DragDropEnded();
        }
    }

    #endregion
}
