/*
 * Handles the claim button of the wheel-of-fortune reward window: it plays ClaimClip when shown
 * and on each accepted click, then acts on the controller's current prize type. Crystal and gold
 * prizes only trigger a currency panel increase animation. Energy animates only below 100 energy
 * and otherwise closes the window. A free spin refreshes the spin count label and the free-spin
 * button before closing, and a friend request closes directly.
 */
using UnityEngine;
using LegendaryLibrary.Models.General;

public class Button_Claim_Click : MonoBehaviour
{
    private CommonUIController _commonUiController;
    private WoFController _woFController;
    public AudioClip ClaimClip;

    private void Awake()
    {
        _commonUiController = LegendaryTeam.Instance.CommonUIController;
        _woFController = LegendaryTeam.Instance.MainMenuController.WoFController;
    }

    void OnEnable()
    {
        LegendaryTeam.Instance.AudioController.PlayGuiAudio(ClaimClip);
    }

    void OnClick()
    {
        // Clicks are dropped, with no sound, while CommonUIController reports an animation
        // running.
        if (_commonUiController.IsAnimationWorking)
            return;
        LegendaryTeam.Instance.AudioController.PlayGuiAudio(ClaimClip);
        switch (_woFController.CurrentPrizeType)
        {
            case WoFPrizeTypes.CrystalX75:
                _commonUiController.ReloadCurrencyPanel(CurrencyPanelAnimationTypes.IncreaseCrystal, true);
                break;

            case WoFPrizeTypes.GoldX5000:
                _commonUiController.ReloadCurrencyPanel(CurrencyPanelAnimationTypes.IncreaseGold, true);
                break;

            case WoFPrizeTypes.Energy5:
                if (LegendaryTeam.Instance.UserData.Energy < 100)
                {
                    _commonUiController.ReloadCurrencyPanel(CurrencyPanelAnimationTypes.IncreaseEnergy, true);
                }
                else
                {
                    _woFController.RewardWindowClose();
                }

                break;

            case WoFPrizeTypes.FreeSpin:
                // Picks singular or plural wording: with 1 spin the plain Wof_FreeSpin format is
                // used, while with 2 or more an "s" is appended to the format string before the
                // count is inserted.
                if (LegendaryTeam.Instance.UserData.WoFFreeSpins < 2)
                {
                    _woFController.FreeSpinAmountLabel.text = string.Format(Loc.Wof_FreeSpin, LegendaryTeam.Instance.UserData.WoFFreeSpins);
                }
                else
                {
                    _woFController.FreeSpinAmountLabel.text = string.Format(Loc.Wof_FreeSpin + "s", LegendaryTeam.Instance.UserData.WoFFreeSpins);
                }

                // activating freeSpin Button if it's deactivated
                LegendaryTeam.Instance.MainMenuController.SetFreeSpin(null);
                _woFController.RewardWindowClose();
                break;

            case WoFPrizeTypes.FriendRequest:
                _woFController.RewardWindowClose();
                break;
            }
    }
}
