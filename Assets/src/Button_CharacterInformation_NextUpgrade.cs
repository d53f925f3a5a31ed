/*
 * On click, plays the secondary GUI button sound and moves the character information window to the
 * next upgrade.
 */
using UnityEngine;

public class Button_CharacterInformation_NextUpgrade : MonoBehaviour
{
    void OnClick()
    {
        LegendaryTeam.Instance.CommonUIController.FireOtherGuiButtonPressed();
        LegendaryTeam.Instance.ConsulController.CharacterInformationWindow.NextUpgrade();
    }
}
