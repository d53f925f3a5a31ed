/*
 * On click, plays the secondary GUI button sound and moves the character information window back
 * to the previous upgrade.
 */
using UnityEngine;

public class Button_CharacterInformation_PreviousUpgrade : MonoBehaviour
{
    void OnClick()
    {
        LegendaryTeam.Instance.CommonUIController.FireOtherGuiButtonPressed();
        LegendaryTeam.Instance.ConsulController.CharacterInformationWindow.PreviousUpgrade();
    }
}
