/*
 * Sets energy to zero locally and rewrites the energy label. Nothing is saved or sent.
 */
using UnityEngine;
using LegendaryLibrary.Models.General;

public class Button_Debug_ClearEnergy : MonoBehaviour {

	private void OnClick () {
		LegendaryTeam.Instance.UserData.Energy = 0;
		// "n0" formats the number with group separators and no decimals.
		LegendaryTeam.Instance.CommonUIController.EnergyPanelController.EnergyLabel.text = LegendaryTeam.Instance.UserData.Energy.ToString ("n0");
	}
}
