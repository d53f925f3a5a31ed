/*
 * Each wheel slot moves its object to the "Dot" layer when enabled. It shows the shared prize
 * amount at its Index, and SetRewardAmount can replace that text.
 */
using UnityEngine;

public class WoFSlot : MonoBehaviour
{
    public int Index;

    public UILabel RewardLabel;

    void OnEnable()
    {
        gameObject.layer = LayerMask.NameToLayer("Dot");
        RewardLabel.text = LegendaryTeam.Instance.WoFPrizes[Index].Amount.ToString();
    }

    public void SetRewardAmount(string rewardAmount)
    {
        RewardLabel.text = rewardAmount;
    }
}
