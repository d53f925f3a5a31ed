		/*
		 * Clicking claims the prepared gem through the game object, with no confirmation step.
		 */
		using UnityEngine;

		public class Button_ItemUpgrade_ClaimGem : MonoBehaviour
		{
				private void OnClick()
				{
						LegendaryTeam.Instance.Game.ClaimPreparedGem();
				}
		}
