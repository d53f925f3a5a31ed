/*
 * On click, plays the GUI button sound and moves the character information window left.
 */
using UnityEngine;

public class Button_CharacterInformation_Left : MonoBehaviour
{
	void OnClick()
	{
	    LegendaryTeam.Instance.CommonUIController.FireGuiButtonPressed();
	    LegendaryTeam.Instance.ConsulController.CharacterInformationWindow.LeftButtonClicked();
	}
}
