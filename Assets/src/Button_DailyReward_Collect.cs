/*
 * On click, fires the common button-pressed event and asks the main menu controller to collect the
 * reward.
 */
using Assets.Scripts.GUI.Window;
using UnityEngine;

public class Button_DailyReward_Collect : MonoBehaviour
{
    void OnClick()
    {
        LegendaryTeam.Instance.CommonUIController.FireGuiButtonPressed();
        LegendaryTeam.Instance.MainMenuController.CollectReward();
    }
}
