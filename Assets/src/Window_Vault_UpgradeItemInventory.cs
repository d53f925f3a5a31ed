/*
 * Lets the player pick the item to upgrade from a hero's equipped gear or storage. It reuses the
 * shared InventorySystemRoot slots: on enable and whenever the active hero changes, the slots are
 * cleared and refilled from that hero's Gear and Inventory, with a lock sprite on items at level 5
 * or above. A slot press looks up the UserItem, closes this window and hands the item to the item
 * upgrade window.
 */
using Assets.Scripts.GUI.Window;
using LegendaryLibrary.Models.Documents.User;
using LegendaryLibrary.Models.General.ItemData;
using UnityEngine;

public class Window_Vault_UpgradeItemInventory : MonoBehaviour
{
	#region Private Variables 

	private LegendaryTeam _lt;

	public LegendaryTeam LT
	{
		get { return _lt ?? (_lt = LegendaryTeam.Instance); }
	}

	#endregion

	#region Unity Editor Variables

	public Transform InventorySlotsContainer;

	public AvatarPanelController AvatarPanelController;

	public UIScrollView ScrollView;

	#endregion

	#region Private Variables

	private Hero _hero;

	public InventorySystemRoot InventorySystemRoot;

	private InventorySystemDragDropSlot _currentInventorySystemDragDropSlot;
	private SlotTypes _currentSlotType;
	private int _currentSelectedInventoryID;

	#endregion

	#region Unity Events

	/// <summary>
	/// Slots are created once per component, inside this container.
	/// </summary>
	void Awake()
	{
		InventorySystemRoot = LT.InventorySystemRoot;
		InventorySystemRoot.InstantiateInventorySlots(InventorySlotsContainer);
	}

	/// <summary>
	/// Drag and drop is turned off while picking and back on in OnDisable. The first avatar's hero
	/// is shown until ActiveHeroChanged selects another.
	/// </summary>
	void OnEnable()
	{
		InventorySystemRoot.SlotPressed += OnSlotPressed;
		AvatarPanelController.ActiveHeroChanged += ActiveHeroChanged;
		AvatarPanelController.MarkSelectedHero = true;

		LT.InventorySystemRoot.DisableDragDrop = true;

		_hero = LT.Heroes[AvatarPanelController.AvatarIcons[0].HeroId];

		LT.InventorySystemRoot.AddInventorySlots(InventorySlotsContainer);
		LT.InventorySystemRoot.RemoveUnnecessarySlots(InventorySlotsContainer);
		ClearSlots();
		PlaceEquipmentSlots();
		PlaceInventorySlots();
		// Deferred so the grid repositions and the scroll view resets after the slot changes have
		// been applied.
		LT.DoAfterFixedUpdate(() =>
			{
				InventorySlotsContainer.GetComponent<UIGrid>().repositionNow = true;
				InventorySlotsContainer.parent.transform.GetComponent<UIScrollView>().ResetPosition();
			});
	}

	void OnDisable()
	{
		InventorySystemRoot.SlotPressed -= OnSlotPressed;
		AvatarPanelController.ActiveHeroChanged -= ActiveHeroChanged;
		AvatarPanelController.MarkSelectedHero = false;

		LT.InventorySystemRoot.DisableDragDrop = false;
	}

	#endregion

	void ActiveHeroChanged()
	{
		_hero = AvatarPanelController.ActiveHero;
		ClearSlots();
		PlaceEquipmentSlots();
		PlaceInventorySlots();
	}

	/// <summary>
	/// Only equipment slots marked UpgradeAnItem are filled; gear with no such slot for its item
	/// type is skipped, and gear whose item id is missing from LT.Items is logged as an error.
	/// </summary>
	void PlaceEquipmentSlots()
	{
		if (_hero == null ||
		    _hero.Gear == null)
		{
			return;
		}

		foreach (var itemType in _hero.Gear.Keys)
		{
			if (_hero.Gear.ContainsKey(itemType) && LT.Items.ContainsKey(_hero.Gear[itemType].ItemId))
			{
				var item = LT.Items[_hero.Gear[itemType].ItemId];

				var slot = InventorySystemRoot.EquipmentSlots.Find((s) => s.ItemType == itemType && s.EquipmentSlotPlace == EquipmentSlotPlaces.UpgradeAnItem);

				if (slot == null)
				{
					continue;
				}

				slot.ItemInfo = item;
				if (slot.SlotLockedSprite != null)
				{
					slot.SlotLockedSprite.gameObject.SetActive(_hero.Gear[itemType].Level >= 5);
				}
			}
			else
			{
				Debug.LogError("Error when placing gear items...");
			}
		}
	}

	void PlaceInventorySlots()
	{
		if (_hero == null ||
		    _hero.Inventory == null)
		{
			return;
		}

		foreach (var invPos in _hero.Inventory.Keys)
		{
			var userItem = _hero.Inventory[invPos];


			if (LT.Items.ContainsKey(userItem.ItemId))
			{
				var item = LT.Items[userItem.ItemId];

				// Inventory positions beyond the created slots are skipped.
				if (invPos >= InventorySystemRoot.InventorySlots.Count)
				{
					continue;
				}
				var slot = InventorySystemRoot.InventorySlots[invPos];

				slot.ItemInfo = item;
				slot.ShowPrice = false;
				if (slot.SlotLockedSprite != null)
				{
					slot.SlotLockedSprite.gameObject.SetActive(userItem.Level >= 5);
				}
			}
			else
			{
				Debug.LogError("Error when placing inventory items...");
			}

		}

	}

	/// <summary>
	/// The item is read from the hero whose character type matches the pressed slot's item, from
	/// Inventory by the zero-based index or from Gear by item type. The upgrade window is then
	/// initialized with closeOtherWindows true, and starts the upgrade itself if a gem was already
	/// chosen.
	/// </summary>
	void OnSlotPressed(int id, SlotTypes slotType, InventorySystemDragDropSlot pressedSlot)
	{
		_currentSelectedInventoryID = id - 1; //In server-side list starts from 0 to n
		_currentSlotType = slotType;
		_currentInventorySystemDragDropSlot = pressedSlot;
		UserItem userItem = null;

		if (slotType == SlotTypes.Storage)
		{
			userItem = LT.Heroes[(int)_currentInventorySystemDragDropSlot.ItemInfo.CharacterType].Inventory[_currentSelectedInventoryID];
		}
		else if (slotType == SlotTypes.Equipment)
		{
			userItem =LT.Heroes[(int) _currentInventorySystemDragDropSlot.ItemInfo.CharacterType].Gear[pressedSlot.ItemType];
		}

		WindowController.Instance.CloseChildWindow(WindowIdentifiers.VaultUpgradeItemInventory);
		LT.VaultController.ItemUpgrade.InitializeItemUpgradeWindow(userItem, slotType, _currentSelectedInventoryID, true);
	}


	void ConfirmationAnswerSelected(bool isConfirmed)
	{
		LegendaryTeam.Instance.InformationScreenController.ConfirmationAnswerSelected -= ConfirmationAnswerSelected;

		if (isConfirmed)
		{
			WindowController.WindowClosed += InfoScreen_WindowClosed;
		}
	}

	/// <summary>
	/// Reacts only once the common information screen has closed, then unsubscribes and reopens the
	/// upgrade window with the stored selection after a short delay.
	/// </summary>
	void InfoScreen_WindowClosed(WindowData windowData)
	{
		if (windowData.WindowIdentifier != WindowIdentifiers.InformationScreenCommon)
		{
			return;
		}

		WindowController.WindowClosed -= InfoScreen_WindowClosed;

		var userItem = LegendaryTeam.Instance.Heroes[(int)_currentInventorySystemDragDropSlot.ItemInfo.CharacterType].Inventory[_currentSelectedInventoryID -1];

		LegendaryTeam.Instance.DoAfterGivenTime(0.1f, () => //Wait 0.1 seconds, because we want the windows to be closed and opened again (to stay in order), but adding the the OperationSucceded to the queue given the same operationID just replaces that operation with itself.
			{
				LegendaryTeam.Instance.VaultController.ItemUpgrade.InitializeItemUpgradeWindow(userItem, _currentSlotType, _currentSelectedInventoryID, false);
			});
	}

	/// <summary>
	/// Empties only this window's equipment slots and every inventory slot, hiding their lock
	/// sprites, so a hero with fewer items keeps none of the previous hero's icons.
	/// </summary>
	void ClearSlots()
	{
		foreach (var equipmentSlot in InventorySystemRoot.EquipmentSlots.FindAll((s) => s.EquipmentSlotPlace == EquipmentSlotPlaces.UpgradeAnItem))
		{
			equipmentSlot.ItemInfo = null;
			equipmentSlot.SetSlotIcons(null);
			if (equipmentSlot.SlotLockedSprite != null)
			{
				equipmentSlot.SlotLockedSprite.gameObject.SetActive(false);
			}
		}

		foreach (var inventorySlot in InventorySystemRoot.InventorySlots)
		{
			inventorySlot.ItemInfo = null;
			inventorySlot.SetSlotIcons(null);
			if (inventorySlot.SlotLockedSprite != null)
			{
				inventorySlot.SlotLockedSprite.gameObject.SetActive(false);
			}
		}
	}
}
