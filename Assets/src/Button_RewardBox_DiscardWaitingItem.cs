/*
 * On click, asks the victory screen to discard the reward box's waiting item.
 */
using UnityEngine;

public class Button_RewardBox_DiscardWaitingItem : MonoBehaviour
{
    private void OnClick ()
    {
        LegendaryTeam.Instance.GameController.VictoryScreenScript.DiscardRewardBoxWaitingItem();
    }
}
