/*
 * On click, plays the GUI button sound and moves the character information window right.
 */
using UnityEngine;

public class Button_CharacterInformation_Right : MonoBehaviour
{
    void OnClick()
    {
        LegendaryTeam.Instance.CommonUIController.FireGuiButtonPressed();
        LegendaryTeam.Instance.ConsulController.CharacterInformationWindow.RightButtonClicked();
    }
}
