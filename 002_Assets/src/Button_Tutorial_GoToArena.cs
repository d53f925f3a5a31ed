using UnityEngine;
using Assets.Scripts.GUI.Window;

public class Button_Tutorial_GoToArena : MonoBehaviour {
  void OnClick()
  {
    // The arena unlock banner's button, in the survival button's order: press effect, controller, then closing the child window.
    LegendaryTeam.Instance.CommonUIController.FireGuiButtonPressed();
    LegendaryTeam.Instance.TutorialController.GoToArenaButtonClicked();
    WindowController.Instance.CloseChildWindow();
  }
}
