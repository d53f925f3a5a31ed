/*
 * Toggles the Facebook SDK's selected app between index 0, treated as publish, and index 1,
 * treated as test. The label always names the setting a click would switch to.
 */
using UnityEngine;
using Facebook.Unity;

public class Button_Debug_ChangeFacebookEnviorenment : MonoBehaviour {

	public UILabel Label;

	private bool _isPublishEnviorenment;

	private void Awake () {
		// Any index other than 0 counts as test here.
		_isPublishEnviorenment = FacebookSettings.SelectedAppIndex == 0;
		Label.text = !_isPublishEnviorenment ? "Change To Publish" : "Change To Test" ;
	}

	private void OnClick () {
		_isPublishEnviorenment = !_isPublishEnviorenment;
		Label.text = !_isPublishEnviorenment ? "Change To Publish" : "Change To Test" ;
		FacebookSettings.SelectedAppIndex = _isPublishEnviorenment ? 0 : 1;
	}
}
