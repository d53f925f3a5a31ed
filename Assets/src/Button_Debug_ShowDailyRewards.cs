/*
 * Closes the login top menu and opens the daily rewards window. Online, it also posts the debug
 * reclaim-daily-rewards request before the window opens.
 */
using UnityEngine;
using Assets.Scripts.GUI.Window;

public class Button_Debug_ShowDailyRewards : MonoBehaviour {

	public void OnClick () {
		WindowController.Instance.CloseChildWindow (WindowIdentifiers.LoginMenuTop, VisibleResourceBars.Automatic);
		if (LegendaryTeam.Instance.Game is OnlineMode) {
			PhotonGameClient.Instance.PostDebugReclaimDailyRewardsRequest ();
		}
		WindowController.Instance.OpenChildWindow (WindowIdentifiers.UIDailyRewards, false, true, VisibleResourceBars.Current);
	}
}
