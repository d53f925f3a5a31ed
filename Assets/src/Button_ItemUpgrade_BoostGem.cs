		/*
		 * Clicking asks the game to speed up gem preparation, then opens the upgrade-point child
		 * window.
		 */
		using Assets.Scripts.GUI.Window;
		using UnityEngine;

		public class Button_ItemUpgrade_BoostGem : MonoBehaviour
		{
				private void OnClick()
				{
						LegendaryTeam.Instance.Game.BoostPrepareUpgradeGemSpeed();
						WindowController.Instance.OpenChildWindow(WindowIdentifiers.UpgradeUsePoint);
				}
		}
