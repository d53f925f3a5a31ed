/*
 * Asks the controller for a non-forced close, so Loading, Connecting and Error screens stay open.
 */
using UnityEngine;

public class InformationScreenCloseButton : MonoBehaviour
{
      public void OnClick()
      {
            LegendaryTeam.Instance.InformationScreenController.CloseInformationScreen();
      }
}
