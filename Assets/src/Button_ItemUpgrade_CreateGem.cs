		/*
		 * Clicking starts producing the gem type currently active in the gems window, passing that
		 * window its own ActiveGemType.
		 */
		using LegendaryLibrary.Models.Documents.User;
		using UnityEngine;

		public class Button_ItemUpgrade_CreateGem : MonoBehaviour
		{
				public UISprite Sprite;
				public UILabel Label;
				public UILabel FeeLabel;


				private void OnClick()
				{
						// Clicks made while a UI animation is running are dropped, and no
						// button-pressed notification is fired for them.
						if (LegendaryTeam.Instance.CommonUIController.IsAnimationWorking)
						{
								return;
						}
						LegendaryTeam.Instance.CommonUIController.FireGuiButtonPressed();
						LegendaryTeam.Instance.VaultController.ItemUpgrade.ItemUpgradeGemsWindow.GemProduceClicked(
								LegendaryTeam.Instance.VaultController.ItemUpgrade.ItemUpgradeGemsWindow.ActiveGemType);
				}
		}
