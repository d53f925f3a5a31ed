/*
 * Reports a click as a yes answer through the controller's confirmation event.
 */
using UnityEngine;

public class Button_InformationScreen_Yes : MonoBehaviour {
	private void OnClick()
      {
            LegendaryTeam.Instance.InformationScreenController.FireConfirmationAnswerSelected(true);
	}
}
