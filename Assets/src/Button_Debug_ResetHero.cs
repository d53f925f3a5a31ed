/*
 * On click calls PanRating.InitializePanRating with true. No hero data is touched here.
 */
using UnityEngine;
using Facebook.Unity;
using LegendaryLibrary.Models.General.CharacterData;
using ExitGames.Client.Photon;
using LegendaryLibrary.Photon.Operations;

public class Button_Debug_ResetHero : MonoBehaviour {

	public void OnClick () {
		PanRating.Instance.InitializePanRating (true);
	}
}
