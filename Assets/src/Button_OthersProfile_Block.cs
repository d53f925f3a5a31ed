/*
 * On click, fires the common button-pressed event and calls BlockOrUnblockPerson on the
 * others-profile screen's profile.
 */
using Assets.Scripts.GUI.Window;
using UnityEngine;

public class Button_OthersProfile_Block : MonoBehaviour
{
   void OnClick()
    {
        LegendaryTeam.Instance.CommonUIController.FireGuiButtonPressed();

        LegendaryTeam.Instance.OthersProfileScreenController.OthersProfile.BlockOrUnblockPerson();
    }
}
