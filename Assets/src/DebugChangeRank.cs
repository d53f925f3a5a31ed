/*
 * Backs the debug rank window. It sends a RatingPVP request with a chosen rank, league and team
 * score, and copies the values in the server's reply into the local PvP data. The response handler
 * is on the shared static event only while the object is enabled, added in OnEnable and removed in
 * OnDisable.
 */
using UnityEngine;
using ExitGames.Client.Photon;
using LegendaryLibrary.Photon.Operations;
using LegendaryLibrary.Models.Documents.User;

public class DebugChangeRank : MonoBehaviour {

	public UIPopupList RankComboBox;
	public UIPopupList LeagueComboBox;
	public UILabel TeamScoreLabel;
	public UILabel RankComboBoxButtonLabel;
	public UILabel LeagueComboBoxButtonLabel;

	//BE init
	private void OnEnable(){
		PhotonGameClient.OperationResponseReceived += PhotonGameClient_OperationResponseReceived;;
	}

	//BE getter
	private void PhotonGameClient_OperationResponseReceived (OperationCode opCode, OperationResponse operationResponse, bool isSuccessful){
		if (opCode != OperationCode.RatingPVP) {
			return;
		}
		if (isSuccessful) {
			// The three values are read back from the same keys the request writes. Unboxing needs
			// the exact boxed types, so a value of any other type throws.
			var teamScore = (float)operationResponse.Parameters [40];
			var league = (Leagues)(byte)operationResponse.Parameters [39];
			var rank = (byte)operationResponse.Parameters [38];
			LegendaryTeam.Instance.UserData.PvpData.Rank = rank;
			LegendaryTeam.Instance.UserData.PvpData.League = league;
			LegendaryTeam.Instance.UserData.TeamScore = teamScore;
		}
	}

	private void OnDisable(){
		PhotonGameClient.OperationResponseReceived -= PhotonGameClient_OperationResponseReceived;
	}

	//BE Setter
	public void SendChangeRequest(string rank, string league, string teamScore){
		// byte.Parse throws on text that is not a whole number from 0 to 255, and Enum.Parse
		// throws on a league name that Leagues does not define.
		var rankValue = byte.Parse (rank);
		var leagueValue = (Leagues)(byte)System.Enum.Parse (typeof(Leagues), league);
		Debug.LogError (leagueValue);
		Debug.LogError (rankValue);
		Debug.LogError (teamScore);
		var teamScoreValue = float.Parse (teamScore);
		PhotonGameClient.Instance.SendOperationRequest (OperationCode.RatingPVP, new System.Collections.Generic.Dictionary<byte, object> { 
			{ 38, rankValue }, { 39, leagueValue }, { 40, teamScoreValue } 
		}, RequestTypes.ChangeEvent);
	}

	//FE auto methods or some action
	public void ChangeRankLabel(){
		// Copies the popup's current selection into its button caption.
		RankComboBoxButtonLabel.text = RankComboBox.value;
	}

	public void ChangeLeagueLabel(){
		LeagueComboBoxButtonLabel.text = LeagueComboBox.value;
	}
}
