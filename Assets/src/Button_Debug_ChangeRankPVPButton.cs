using UnityEngine;

/// <summary>
/// Sends the rank, league and team score chosen in the debug rank window through
/// DebugChangeRank.SendChangeRequest.
/// </summary>
public class Button_Debug_ChangeRankPVPButton : MonoBehaviour {

	private void OnClick () {
		// Only the team score is checked for being empty. Non-numeric text still makes the parse
		// steps in SendChangeRequest throw.
		if (string.IsNullOrEmpty (LegendaryTeam.Instance.DebugChangeRank.TeamScoreLabel.text)) {
			LegendaryTeam.Instance.InformationScreenController.InitializeInformationScreen (InformationScreenTypes.Error, "EKSIK GIRDIN");
			return;
		}
		LegendaryTeam.Instance.DebugChangeRank.SendChangeRequest (LegendaryTeam.Instance.DebugChangeRank.RankComboBox.value,LegendaryTeam.Instance.DebugChangeRank.LeagueComboBox.value, LegendaryTeam.Instance.DebugChangeRank.TeamScoreLabel.text);
	}
}
