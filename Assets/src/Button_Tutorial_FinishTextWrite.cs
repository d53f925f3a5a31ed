/*
 * On click, finishes writing the instruction text unless tapping is currently disabled.
 */
using UnityEngine;

public class Button_Tutorial_FinishTextWrite : MonoBehaviour {
  void OnClick()
  {
    if(!Window_Tutorial_TutorialInstructions.IsTapDisabled)
    {
      Window_Tutorial_TutorialInstructions.CompleteWriting(false);
    }    
  }
}
