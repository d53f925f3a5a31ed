/*
 * Cancelling gem preparation takes two steps. The click subscribes to the confirmation answer and
 * shows a confirmation screen. The answer handler unsubscribes before acting, so one screen
 * triggers the handler once.
 */
using UnityEngine;

public class Button_ItemUpgrade_CancelCreateGem : MonoBehaviour
{
    private void OnClick()
    {
        LegendaryTeam.Instance.InformationScreenController.ConfirmationAnswerSelected += CancelGem_ConfirmationSelected;
        LegendaryTeam.Instance.InformationScreenController.InitializeInformationScreen
            (InformationScreenTypes.Confirmation,
            Loc.ItemUpgrade_CancelPrepare_Question);
    }

    private void CancelGem_ConfirmationSelected(bool isConfirmed)
    {
        LegendaryTeam.Instance.InformationScreenController.ConfirmationAnswerSelected -= CancelGem_ConfirmationSelected;
        if (isConfirmed)
        {
            // Gold is captured before CancelPrepareUpgradeGem runs, so PreviousGold holds the
            // amount from before any change that call makes.
            LegendaryTeam.Instance.CommonUIController.PreviousGold = LegendaryTeam.Instance.UserData.Gold;
            LegendaryTeam.Instance.Game.CancelPrepareUpgradeGem();
        }
    }
}
