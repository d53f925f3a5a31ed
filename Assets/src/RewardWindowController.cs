using UnityEngine;

/// <summary>
/// The reward window of the wheel of fortune: one part per kind of prize, each with its amount.
/// </summary>
public class RewardWindowController : MonoBehaviour
{
    public Transform CurrencyReward;
    public UILabel CurrencyRewardAmount;
    public Transform EnergyReward;
    public UILabel EnergyAmountLabel;
    public Transform PremiumCurrencyReward;
    public UILabel PremiumCurrencyRewardAmount;
    public Transform FreeSpinReward;
    public UILabel FreSpinCurrencyAmount;
    public Transform FreeGemReward;
    public UILabel FreeGemAmount;
    public Transform Fail;
}
