/*
 * Asks the armory controller to renew its items. During the Far2and1_1_check tutorial step, clicks
 * on the controller's paid renewal button are ignored.
 */
using Assets.Scripts.GUI;
using LegendaryLibrary.Models.General;
using UnityEngine;

public class Button_Armory_RenewItems : LegendaryTeamButton
{
    private void OnClick()
    {
        if (LegendaryTeam.Instance.CurrentTutorialStep == TutorialSteps.Far2and1_1_check &&
            this == LegendaryTeam.Instance.ArmoryController.PaidRenewalButton)
        {
            return;
        }

        LegendaryTeam.Instance.ArmoryController.RenewItems();
    }
}
