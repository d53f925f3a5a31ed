		/*
		 * Declares a click handler and a public InitializeGemsWindow method, neither of which
		 * takes any action.
		 */
		using UnityEngine;

		public class Button_Vault_EquipItem : MonoBehaviour
		{
				private void OnClick()
				{
						
				}

				public void InitializeGemsWindow()
				{
						
				}
		}
