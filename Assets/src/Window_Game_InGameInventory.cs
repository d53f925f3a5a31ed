/*
 * Shows the inventory of the hero whose CharacterType matches the stage's final earned item, with
 * drag and drop turned off. Awake creates the slots once in the container. Each enable turns on
 * the shared background and close button and subscribes to window-close and slot-press events. It
 * then clears every slot and fills them from the hero's inventory, keyed by slot index. Pressing a
 * slot records the selection and opens the GameInventory child window. When that window closes in
 * offline mode, the victory screen is initialized.
 */
using Assets.Scripts.GUI.Window;
using LegendaryLibrary.Models.Documents.User;
using LegendaryLibrary.Models.General.ItemData;
using UnityEngine;

public class Window_Game_InGameInventory : MonoBehaviour
{
    public Transform InventorySlotsContainer;
    public UILabel LabelTitle;
    public Transform RewardBoxObjects;

    private Item _earnedItem;

    private InventorySystemRoot _inventorySystemRoot;

    private void Awake()
    {
        _inventorySystemRoot = LegendaryTeam.Instance.InventorySystemRoot;
        // The slots are created once and reused on every enable, which is why OnEnable clears them
        // before filling.
        _inventorySystemRoot.InstantiateInventorySlots(InventorySlotsContainer);
    }

    /// <summary>
    /// SelectedItem and SelectedInventoryId are set by OnSlotPressed just before the GameInventory
    /// child window opens.
    /// </summary>
    public Item SelectedItem { get; set; }
    public int SelectedInventoryId { get; set; }

    private void OnEnable()
    {
        LegendaryTeam.Instance.CommonUIController.TransparentBgBelowCurrency.gameObject.SetActive(true);
        LegendaryTeam.Instance.CommonUIController.CloseButton.SetActive(true);

        WindowController.WindowClosed += InGameInventory_WindowClosed;
        InventorySystemRoot.SlotPressed += OnSlotPressed;

        // The title is the inventory label, a line break, then the earned item's character type.
        _earnedItem = LegendaryTeam.Instance.Items[LegendaryTeam.Instance.GameController.StageFinalItemEarned];
        LabelTitle.text = string.Format("{0}{1}{2}", Loc.Vault_Inventory, System.Environment.NewLine, _earnedItem.CharacterType);

        ClearSlots();
        PlaceInventorySlots();

        // The reward box shows only when the current battle mode is not Offline.
        RewardBoxObjects.gameObject.SetActive(LegendaryTeam.Instance.GameController.CurrentBattleMode != BattleModes.Offline);

        // Drag and drop stays off while this window is open and is turned back on in OnDisable.
        _inventorySystemRoot.DisableDragDrop = true;
    }

    private void OnDisable()
    {
        LegendaryTeam.Instance.CommonUIController.TransparentBgBelowCurrency.gameObject.SetActive(false);
        LegendaryTeam.Instance.CommonUIController.CloseButton.SetActive(false);

        LegendaryTeam.Instance.CommonUIController.TransparentBgBelowCurrency.gameObject.SetActive(false);
        InventorySystemRoot.SlotPressed -= OnSlotPressed;

        _inventorySystemRoot.DisableDragDrop = false;
    }

    private void ClearSlots()
    {
        // Emptying every slot keeps items from a previous hero from lingering in the reused slots.
        foreach (InventorySystemDragDropSlot t in _inventorySystemRoot.InventorySlots)
        {
            t.ItemInfo = null;
            t.SetSlotIcons(null);

            if (t.SlotLockedSprite != null)
            {
                t.SlotLockedSprite.gameObject.SetActive(false);
            }
        }
    }

    private void PlaceInventorySlots()
    {
        // Returns without filling when the hero isn't in Heroes or has no inventory; the slots
        // stay empty and the scroll view is not reset.
        if (!LegendaryTeam.Instance.Heroes.ContainsKey((int)_earnedItem.CharacterType) ||
            LegendaryTeam.Instance.Heroes[(int)_earnedItem.CharacterType].Inventory == null) return;

        Hero hero = LegendaryTeam.Instance.Heroes[(int)_earnedItem.CharacterType];

        // Keys are slot indices. An item whose ItemId is unknown is logged and skipped, and an
        // index at or beyond the slot count is skipped silently.
        foreach (int empoweredSlot in hero.Inventory.Keys)
        {
            UserItem userItem = hero.Inventory[empoweredSlot];
            if (!(LegendaryTeam.Instance.Items.ContainsKey(userItem.ItemId)))
            {
                Debug.LogError("Error when placing inventory items...");
                continue;
            }

            Item item = LegendaryTeam.Instance.Items[userItem.ItemId];

            if (empoweredSlot >= _inventorySystemRoot.InventorySlots.Count)
                continue;

            InventorySystemDragDropSlot slot = _inventorySystemRoot.InventorySlots[empoweredSlot];
            slot.ItemInfo = item;
            slot.ShowPrice = false;

            if (slot.SlotLockedSprite != null)
            {
                slot.SlotLockedSprite.gameObject.SetActive(false);
            }
        }

        StartCoroutine(WaitForScrollView());
    }

    private System.Collections.IEnumerator WaitForScrollView()
    {
        InventorySlotsContainer.GetComponent<UIGrid>().repositionNow = true;

        // Waiting one frame lets the grid reposition take effect before the scroll view is reset
        // to its start.
        yield return null;

        InventorySlotsContainer.parent.transform.GetComponent<UIScrollView>().ResetPosition();
    }

    private void OnSlotPressed(int id, SlotTypes slotType, InventorySystemDragDropSlot pressedSlot)
    {
        // The slot id is stored as id - 1, so a pressed id of 3 gives SelectedInventoryId 2.
        SelectedInventoryId = id - 1;
        SelectedItem = pressedSlot.ItemInfo;

        WindowController.Instance.OpenChildWindow(WindowIdentifiers.GameInventory);
    }

    private void InGameInventory_WindowClosed(WindowData windowData)
    {
        // Reacts only when the GameInventory window closes during an offline battle. It then
        // detaches itself and opens the victory screen.
        if (windowData.WindowIdentifier != WindowIdentifiers.GameInventory ||
            LegendaryTeam.Instance.GameController.CurrentBattleMode != BattleModes.Offline)
            return;

        WindowController.WindowClosed -= InGameInventory_WindowClosed;
        LegendaryTeam.Instance.GameController.VictoryScreenScript.InitializeVictoryScreen(false);
    }
}
