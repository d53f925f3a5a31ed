/*
 * On click, closes the popup shown above through the server slider and popup controller.
 */
using Assets.Scripts.GUI.Window;
using UnityEngine;

public class PopUpSliderOperations : MonoBehaviour
{
    private void OnClick()
    {
        LegendaryTeam.Instance.CommonUIController.ServerSliderAndPopupController.CloseAchievement(AchievementSliderType.PopupAbove);
    }
}
