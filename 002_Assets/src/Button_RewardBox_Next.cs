using UnityEngine;

public class Button_RewardBox_Next : MonoBehaviour
{
    private void OnClick ()
    {
        // Subscribed on every click and never removed, so repeated clicks add more handlers.
        LegendaryTeam.Instance.CommonUIController.RewardBoxScreen.ClaimOperationCompletedEvent += ClaimOperationCompletedEvent;
        LegendaryTeam.Instance.CommonUIController.RewardBoxScreen.ClaimReward();
    }

    private void ClaimOperationCompletedEvent(bool isSuccessful)
    {
        if (!isSuccessful)
        {
            return;
        }

        // Only a successful claim leads on to the main menu; a failed claim leaves the screen as
        // it is.
        LegendaryTeam.Instance.OpenWindow(LegendaryTeamWindows.MainMenu);
    }
}
