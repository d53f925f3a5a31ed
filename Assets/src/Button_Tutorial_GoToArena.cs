/*
 * On click, fires the shared button-pressed event, reports the arena choice to the tutorial, then
 * closes the child window.
 */
using UnityEngine;
using Assets.Scripts.GUI.Window;

public class Button_Tutorial_GoToArena : MonoBehaviour {
  void OnClick()
  {
    LegendaryTeam.Instance.CommonUIController.FireGuiButtonPressed();
    LegendaryTeam.Instance.TutorialController.GoToArenaButtonClicked();
    WindowController.Instance.CloseChildWindow();
  }
}
