/*
 * On click raises the player panel's new-activity count by one, locally only.
 */
using UnityEngine;

public class Button_DebugIncreaseActivity : MonoBehaviour {

	void OnClick () {
		LegendaryTeam.Instance.CommonUIController.PlayerController.NewActivityCount ++;
	}
}
