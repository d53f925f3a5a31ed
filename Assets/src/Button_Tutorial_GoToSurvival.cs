/*
 * On click, fires the shared button-pressed event, reports the survival choice to the tutorial,
 * then closes the child window.
 */
using UnityEngine;
using Assets.Scripts.GUI.Window;

public class Button_Tutorial_GoToSurvival : MonoBehaviour {
  void OnClick()
  {
    LegendaryTeam.Instance.CommonUIController.FireGuiButtonPressed();
    LegendaryTeam.Instance.TutorialController.GoToSurvivalButtonClicked();
    WindowController.Instance.CloseChildWindow();
  }
}
