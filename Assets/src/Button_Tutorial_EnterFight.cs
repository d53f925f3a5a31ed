/*
 * On click, advances the tutorial to its next step with no checks.
 */
using UnityEngine;

public class Button_Tutorial_EnterFight : MonoBehaviour {
  void OnClick()
  {
    LegendaryTeam.Instance.TutorialController.ProceedToNextStep();
  }
}
