/*
 * On click, claims the current reward box reward and opens the main menu once the claim succeeds.
 * The completion handler unsubscribes itself on every result, so each click gets a single
 * callback.
 */
using UnityEngine;

public class Button_RewardBox_Next : MonoBehaviour
{
    private void OnClick ()
    {
        // Any earlier subscription is removed first, so repeated clicks keep a single handler.
        LegendaryTeam.Instance.CommonUIController.RewardBoxScreen.ClaimOperationCompletedEvent -= ClaimOperationCompletedEvent;
        LegendaryTeam.Instance.CommonUIController.RewardBoxScreen.ClaimOperationCompletedEvent += ClaimOperationCompletedEvent;
        LegendaryTeam.Instance.CommonUIController.RewardBoxScreen.ClaimReward();
    }

    private void ClaimOperationCompletedEvent(bool isSuccessful)
    {
        LegendaryTeam.Instance.CommonUIController.RewardBoxScreen.ClaimOperationCompletedEvent -= ClaimOperationCompletedEvent;

        // A failed claim leaves the reward box screen open and does nothing more.
        if (!isSuccessful)
        {
            return;
        }

        LegendaryTeam.Instance.OpenWindow(LegendaryTeamWindows.MainMenu);
    }
}
