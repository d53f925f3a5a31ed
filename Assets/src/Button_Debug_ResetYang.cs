/*
 * On click asks the team's YangsChestController to reset its chest.
 */
using UnityEngine;
using LegendaryLibrary.Models.General.MapData;
using LegendaryLibrary.Models.General;

public class Button_Debug_ResetYang : MonoBehaviour {

	private void OnClick () {
		LegendaryTeam.Instance.YangsChestController.ResetYangsChest ();
	}
}
