/*
 * On click has the inbox controller open another player's profile.
 */
using UnityEngine;

public class Button_LeftSlideBox_OpenOthersProfile : MonoBehaviour {

	private void OnClick () {
		LegendaryTeam.Instance.CommonUIController.InboxController.OpenOthersProfile ();
	}
}
