		/*
		 * Clicking opens the item upgrade window for the vault's selected item, taken from the
		 * hero's gear or inventory depending on the selected inventory id.
		 */
		using UnityEngine;
		using LegendaryLibrary.Models.Documents.User;
		public class Button_ItemUpgrade_OpenUpgrade : MonoBehaviour
		{
				public UISprite Sprite;
				public UILabel Label;

				private void OnClick()
				{
						LegendaryTeam.Instance.CommonUIController.FireGuiButtonPressed();
						// The selected inventory id is treated as one-based, so subtracting one
						// gives the Inventory index; an id of 3 reads Inventory[2].
						int selectedHeroId = LegendaryTeam.Instance.VaultController.SelectedInventoryId - 1;
						// A negative selected inventory id takes the item from the hero's Gear,
						// keyed by the selected item's ItemType; otherwise it comes from
						// Inventory.
						UserItem item = LegendaryTeam.Instance.VaultController.LT.VaultController.SelectedInventoryId < 0
								? LegendaryTeam.Instance.Heroes[(int) LegendaryTeam.Instance.VaultController.SelectedItem.CharacterType].Gear[LegendaryTeam.Instance.VaultController.SelectedItem.ItemType]
								: LegendaryTeam.Instance.Heroes[(int) LegendaryTeam.Instance.VaultController.SelectedItem.CharacterType].Inventory[selectedHeroId];
						LegendaryTeam.Instance.VaultController.ItemUpgrade.InitializeItemUpgradeWindow(item, LegendaryTeam.Instance.VaultController.SelectedSlot.SlotType, selectedHeroId, false);
				}
		}
