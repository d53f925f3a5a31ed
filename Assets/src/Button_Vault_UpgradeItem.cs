/*
 * Click handler that passes its Inspector-set payment type to the vault controller's upgrade call,
 * without firing the button-press event.
 */
using UnityEngine;

using LegendaryLibrary.Models.General;

public class Button_Vault_UpgradeItem : MonoBehaviour {
	#region CLICK
    public PaymentTypes PaymentType;
	void OnClick()
	{
        LegendaryTeam.Instance.VaultController.UpgradeItem(PaymentType);
	}
	#endregion
}
