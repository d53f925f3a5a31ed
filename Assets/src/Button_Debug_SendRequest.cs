/*
 * Sends a Facebook app request to a fixed list of friend ids, using the description and name of
 * the Unknown request type's open-graph entry, and logs the outcome.
 */
using UnityEngine;
using Facebook.Unity;
using System.Collections.Generic;
using LegendaryLibrary.Models.General.AchievementsData;

public class Button_Debug_SendRequest : MonoBehaviour {

	private void OnClick () {
		List<string> fbFriendsForIntegration = new List<string>(){"100000000000001","100000000000002","100000000000003","100000000000004"};
		LegendaryTeam.Instance.SocialControl.PanFB.AppRequest(LegendaryTeam.Instance.SocialControl.FacebookRequestOpenGraphs [FacebookRequestTypes.Unknown].RequestDesc, OGActionType.SEND, "YOUR_FACEBOOK_OBJECT_ID", fbFriendsForIntegration.ToArray (), string.Empty,LegendaryTeam.Instance.SocialControl.FacebookRequestOpenGraphs [FacebookRequestTypes.Unknown].RequestName,AppRequestCompleted);
	}

	private void AppRequestCompleted(IAppRequestResult result){
		// Checks run in order: a missing result, an error or an empty raw result count as failure,
		// then cancellation, then a request id. A result matching none of these logs nothing.
		if (result == null || !string.IsNullOrEmpty (result.Error) || string.IsNullOrEmpty (result.RawResult)) {
			Debug.LogWarning ("Error Response:\n" + (result == null ? "Null" : result.Error));
		}
		else if (result.Cancelled)
		{
			Debug.LogWarning ("Request cancelled");
		}
		else if (!string.IsNullOrEmpty (result.RequestID))
		{
			Debug.LogWarning ("Request Send > " + result.RequestID);
		}
	}
}
