/*
 * On click has the ranking controller fetch the top players.
 */
using UnityEngine;

public class Button_Debug_GetTopPlayers : MonoBehaviour {

	private void OnClick () {
		LegendaryTeam.Instance.RankingController.GetTopPlayers ();
	}
}
