/*
 * Coordinates the drag-and-drop inventory UI. Slot components register into equipment, inventory
 * or store lists, and static events relay presses, drags, releases and store operations to any
 * subscribers through the Fire methods. Inventory slots are cloned from the InventorySlot prefab
 * into grid containers. A per-container counter in LastInventorySlotIds hands out sequential IDs,
 * and later creation and removal calls continue from it. Layout refreshes after adding or removing
 * slots are deferred through DoAfterFixedUpdate. CurrentSelectedSlot is static, shared by every
 * instance, and is cleared when a release is fired.
 */
using LegendaryLibrary.Models.General.ItemData;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class InventorySystemRoot : MonoBehaviour
{
    #region EventDelegates

    /// <summary>
    /// Static, so subscribers attach without a reference to this component; each event is raised
    /// through its Fire method below, which skips the call when nothing is subscribed.
    /// </summary>
    public static event Action<int, SlotTypes, InventorySystemDragDropSlot> SlotPressed;

    public static event Action<InventorySystemDragDropSlot, InventorySystemDragDropSlot> SlotDragStarted;

    public static event Action<bool> SlotReleased;

    public static event Action<InventorySystemDragDropSlot, InventorySystemDragDropSlot> EquipmentSlotChanged;

    public static event Action<InventorySystemDragDropSlot, InventorySystemDragDropSlot> DoStoreSlotOperations;

    public static event Action ExpandInventoryButtonPressed;

    #endregion

    #region Variables

    public UIAtlas AtlasGui;

    public Transform InventorySlot;

    private InventorySystemDragDropSlot _markedSlot;

    /// <summary>
    /// Static slot currently being dragged or selected; OnApplicationFocus releases it on focus
    /// loss, and FireSlotReleased resets it to null.
    /// </summary>
    public static InventorySystemDragDropSlot CurrentSelectedSlot;

    /// <summary>
    /// Maps each slot container to the highest slot ID created in it; the instantiate, add and
    /// remove methods read and update this counter so IDs stay sequential per container.
    /// </summary>
    public Dictionary<Transform, int> LastInventorySlotIds;

    #endregion

    #region Properties

    public Transform mTransform { get; set; }

    public UISprite RootSprite { get; set; }

    public List<InventorySystemDragDropSlot> EquipmentSlots { get; set; }

    public List<InventorySystemDragDropSlot> InventorySlots { get; set; }

    public List<InventorySystemDragDropSlot> StoreSlots { get; set; }

    public Item DraggedItemInfo { get; set; }
    
    public Item TargetItemInfo { get; set; }

    public bool DisableDragDrop { get; set; }

    public bool CancelDragProcess { get; set; }

    public bool DisableSlotClick { get; set; }

    public bool DisableSellItemClick { get; set; }

    public bool DisableBuyItemClick { get; set; }

    public bool IsDragInProcess { get; set; }

    public InventorySystemDragDropSlot ForcedSlotToClick { get; set; }

    public Color MarkedSlotBackgroundColor { get; set; }

    public AvatarPanelController AvatarPanelController
    {
        get { return LegendaryTeam.Instance.CommonUIController.AvatarPanelController; }
    }

    /// <summary>
    /// The setter unmarks the previous slot before marking the new one, so at most one slot carries
    /// the mark; assigning null just clears the current mark.
    /// </summary>
    public InventorySystemDragDropSlot MarkedSlot
    {
        get { return _markedSlot; }
        set
        {
            if (_markedSlot != null)
            {
                _markedSlot.MarkSlot = false;
            }

            _markedSlot = value;

            if (_markedSlot != null)
            {
                _markedSlot.MarkSlot = true;
            }
        }
    }

    #endregion

    private void OnApplicationFocus(bool focusStatus)
    {
        // If focus is lost mid-drag in the vault or armory window, the drag is completed against
        // whatever NGUI reports as hovered, ending it rather than leaving it in progress.
        if (!focusStatus)
        {
            if (LegendaryTeam.Instance.CurrentWindow == LegendaryTeamWindows.Vault ||
                LegendaryTeam.Instance.CurrentWindow == LegendaryTeamWindows.Armory)
            {
                if (IsDragInProcess && CurrentSelectedSlot != null)
                {
                    CurrentSelectedSlot.OnDragDropRelease(UICamera.hoveredObject);
                }
            }
        }
    }

    private void Awake()
    {
        // Reuses an existing UISprite on this object or adds one, so RootSprite is set after
        // Awake.
        RootSprite = gameObject.GetComponent<UISprite>() == null ? gameObject.AddComponent<UISprite>() : gameObject.GetComponent<UISprite>();
		mTransform = transform;
        // Channels are divided by 255 into Unity's 0–1 range, giving opaque yellow.
        MarkedSlotBackgroundColor = new Color(255/255f, 237/255f, 0/255f, 1f);
        EquipmentSlots = new List<InventorySystemDragDropSlot>();
        InventorySlots = new List<InventorySystemDragDropSlot>();
        StoreSlots = new List<InventorySystemDragDropSlot>();
        LastInventorySlotIds = new Dictionary<Transform, int>();
    }

    /// <summary>
    /// Files the slot by SlotType. Equipment slots are unique by ID plus EquipmentSlotPlace, while
    /// Storage slots (kept in InventorySlots) and Store slots are unique by ID alone. A duplicate
    /// is ignored, and other slot types are not stored.
    /// </summary>
    public void RegisterItem(InventorySystemDragDropSlot slot)
    {
        switch (slot.SlotType)
        {
            case SlotTypes.Equipment:
                {
                    if (EquipmentSlots.Find(inventorySystemDragDropSlot => inventorySystemDragDropSlot.ID == slot.ID && inventorySystemDragDropSlot.EquipmentSlotPlace == slot.EquipmentSlotPlace) == null)
                    {
                        EquipmentSlots.Add(slot);
                    }
                }

                break;
            case SlotTypes.Storage:
                {
                    if (InventorySlots.Find(inventorySystemDragDropSlot => inventorySystemDragDropSlot.ID == slot.ID) == null)
                    {
                        InventorySlots.Add(slot);
                    }
                }

                break;
            case SlotTypes.Store:
                {
                    if (StoreSlots.Find(inventorySystemDragDropSlot => inventorySystemDragDropSlot.ID == slot.ID) == null)
                    {
                        StoreSlots.Add(slot);
                    }
                }
                break;
        }
    }

    #region Slots

    /// <summary>
    /// Creates MaximumInventorySlotSize slots numbered from 1, overwriting the counter each pass so
    /// it ends at the maximum whatever it held before; ID 1 is named 100_Slot_Inventory, ID 2
    /// 101_Slot_Inventory.
    /// </summary>
    public void InstantiateInventorySlots(Transform container)
    {
        Transform currentWindow = container;
        if (!LastInventorySlotIds.ContainsKey(currentWindow))
        {
            LastInventorySlotIds.Add(currentWindow, 0);
        }

        for (int i = 0; i < LegendaryTeam.Instance.UserData.MaximumInventorySlotSize; i++)
        {
            LastInventorySlotIds[currentWindow] = i + 1;
            var slot = NGUITools.AddChild(container.gameObject, InventorySlot.gameObject);
            slot.transform.name = string.Format("{0}_Slot_Inventory", 100 + ((int)LastInventorySlotIds[currentWindow]) - 1);
            slot.GetComponent<InventorySystemDragDropSlot>().ID = LastInventorySlotIds[currentWindow];
        }

        container.GetComponent<UIGrid>().repositionNow = true;
    }

    /// <summary>
    /// Appends count slots after the container's counter: with the counter at 30 and count 5, new
    /// IDs are 31 to 35, named 130 to 134.
    /// </summary>
    public void InstantiateInventorySlot(Transform container,int count)
    {
        Transform currentWindow = container;
        if (!LastInventorySlotIds.ContainsKey(currentWindow))
        {
            LastInventorySlotIds.Add(currentWindow, 0);
        }

        for (int i = 1; i <= count; i++)
        {
            LastInventorySlotIds[currentWindow] += 1;
            var slot = NGUITools.AddChild(container.gameObject, InventorySlot.gameObject);
            slot.transform.name = string.Format("{0}_Slot_Inventory", 100 + ((int)LastInventorySlotIds[currentWindow]) - 1);
            slot.GetComponent<InventorySystemDragDropSlot>().ID = LastInventorySlotIds[currentWindow];
        }

        container.GetComponent<UIGrid>().repositionNow = true;
    }

    /// <summary>
    /// Tops up to MaximumInventorySlotSize using InventorySlots.Count, which only RegisterItem
    /// fills; with a maximum of 40 and 32 registered, eight slots are added after the counter.
    /// </summary>
    public void AddInventorySlots(Transform container)
    {
        Transform currentWindow = container;
        if (!LastInventorySlotIds.ContainsKey(currentWindow))
        {
            LastInventorySlotIds.Add(currentWindow, 0);
        }

        int reNewingSlotCount = LegendaryTeam.Instance.UserData.MaximumInventorySlotSize - InventorySlots.Count;
        if (reNewingSlotCount <= 0)
        {
            return;
        }

        for (int i = 1; i <= reNewingSlotCount; i++)
        {
            LastInventorySlotIds[currentWindow] += 1;
            var slot = NGUITools.AddChild(container.gameObject, InventorySlot.gameObject);
            slot.transform.name = string.Format("{0}_Slot_Inventory", 100 + ((int) LastInventorySlotIds[currentWindow]) - 1);
            slot.GetComponent<InventorySystemDragDropSlot>().ID = LastInventorySlotIds[currentWindow];
        }

        // Deferred so the new children exist before the grid repositions and the scroll view,
        // re-enabled with its scrollbar, resets its position.
        LegendaryTeam.Instance.DoAfterFixedUpdate(() =>
        {
            container.parent.GetComponent<UIScrollView>().enabled = true;
            LegendaryTeam.Instance.VaultController.InventoryScrollBar.enabled = true;
            container.GetComponent<UIGrid>().repositionNow = true;
            container.parent.GetComponent<UIScrollView>().ResetPosition();
            container.parent.GetComponent<UIScrollView>().UpdatePosition();
        });
    }

    /// <summary>
    /// Destroys the surplus over the maximum, each pass taking the slot whose ID equals the counter
    /// and then decrementing it, so the highest IDs go first: counter 24, 24 registered, maximum 20
    /// destroys IDs 24, 23, 22, 21.
    /// </summary>
    public void RemoveUnnecessarySlots(Transform container)
    {
        if (LegendaryTeam.Instance.UserData.MaximumInventorySlotSize >= InventorySlots.Count)
        {
            return;
        }

        Transform currentWindow = container;

        int reNewingSlotCount = InventorySlots.Count - LegendaryTeam.Instance.UserData.MaximumInventorySlotSize;
        if (reNewingSlotCount <= 0)
        {
            return;
        }

        for (int i = 1; i <= reNewingSlotCount; i++)
        {
            if (LastInventorySlotIds.ContainsKey(currentWindow))
            {
                Destroy(InventorySlots.Find(s=>s.ID == LastInventorySlotIds[currentWindow]).gameObject);
                LastInventorySlotIds[currentWindow] -= 1;
            }
        }

        LegendaryTeam.Instance.DoAfterFixedUpdate(() =>
        {
            container.GetComponent<UIGrid>().repositionNow = true;
            container.parent.GetComponent<UIScrollView>().ResetPosition();
            container.parent.GetComponent<UIScrollView>().UpdatePosition();
        });
    }

    /// <summary>
    /// Coroutine that waits one frame, repositions the grid, then springs the parent panel 130
    /// units up from its current local Y, adding a SpringPanel first if none exists.
    /// </summary>
    private IEnumerator WaitForScrollView(Transform container)
    {
        yield return null;
        container.GetComponent<UIGrid>().repositionNow = true;
        float targetPos = container.parent.transform.localPosition.y + 130;

        if (container.parent.GetComponent<SpringPanel>() == null)
        {
            container.parent.gameObject.AddComponent<SpringPanel>();
        }

        container.parent.GetComponent<UIScrollView>().UpdatePosition();
        container.parent.GetComponent<SpringPanel>().target.y = targetPos;
        container.parent.GetComponent<SpringPanel>().enabled = true;
        
    }

    /// <summary>
    /// Destroys every registered inventory slot object and empties the list; equipment and store
    /// slots are left untouched.
    /// </summary>
    public void DestroySlots()
    {
        for (int i = 0; i < InventorySlots.Count; i++)
        {
            Destroy(InventorySlots[i].gameObject);
        }

        InventorySlots.Clear();
    }

    /// <summary>
    /// Empties all three lists without destroying their objects; the null checks allow a call
    /// before Awake has created them.
    /// </summary>
    public void ClearLists()
    {
        if (EquipmentSlots != null)
        {
            EquipmentSlots.Clear();
        }

        if (InventorySlots != null)
        {
            InventorySlots.Clear();
        }

        if (StoreSlots != null)
        {
            StoreSlots.Clear();
        }
    }

    #endregion

    #region EventFireFunctions

    public static void FireSlotPressed(int id, SlotTypes slotType, InventorySystemDragDropSlot pressedSlot)
    {
        if (SlotPressed != null)
        {
            SlotPressed(id, slotType, pressedSlot);
        }
    }

    public static void FireSlotDragStarted(InventorySystemDragDropSlot slot, InventorySystemDragDropSlot targetSlot = null)
    {
        if (SlotDragStarted != null)
        {
            SlotDragStarted(slot, targetSlot);
        }
    }

    /// <summary>
    /// CurrentSelectedSlot is reset only when at least one listener is subscribed; with none, it
    /// keeps its value.
    /// </summary>
    public static void FireSlotReleased(bool areSlotsChanged = false)
    {
        if (SlotReleased != null)
        {
            CurrentSelectedSlot = null;
            SlotReleased(areSlotsChanged);
        }
    }

    public static void FireEquipmentSlotChanged(InventorySystemDragDropSlot dragged,
                                                InventorySystemDragDropSlot target)
    {
        if (EquipmentSlotChanged != null)
        {
            EquipmentSlotChanged(dragged, target);
        }
    }

    public static void FireExpandInventoryButtonPressed()
    {
        if (ExpandInventoryButtonPressed != null)
        {
            ExpandInventoryButtonPressed();
        }
    }

    public static void FireDoStoreSlotOperations(InventorySystemDragDropSlot dragged,
                                                InventorySystemDragDropSlot target)
    {
        if (DoStoreSlotOperations != null)
        {
            DoStoreSlotOperations(dragged, target);
        }

    }

    #endregion
}
