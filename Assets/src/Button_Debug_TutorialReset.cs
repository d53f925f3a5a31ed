/*
 * Marks the tutorial step as Completed and, when a game client exists, syncs that step to the
 * server.
 */
using UnityEngine;
using LegendaryLibrary.Models.General;

public class Button_Debug_TutorialReset : MonoBehaviour {

	private void OnClick () {
		LegendaryTeam.Instance.CurrentTutorialStep = TutorialSteps.Completed;
		if (PhotonGameClient.Instance != null) {
			PhotonGameClient.Instance.PostSyncTutorialProgressRequest (LegendaryTeam.Instance.CurrentTutorialStep);
		}
	}
}
