/*
 * On click, fires the shared button-pressed event, then calls
 * TutorialManager.SkipTutorialQuestion.
 */
using UnityEngine;

public class Button_Tutorial_SkipTutorial : MonoBehaviour {
  void OnClick()
  {
    LegendaryTeam.Instance.CommonUIController.FireGuiButtonPressed();
    TutorialManager.SkipTutorialQuestion();
  }
}
