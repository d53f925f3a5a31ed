/*
 * Runs the not-enough-gold popup. On enable it turns GoldNeeded into a whole crystal count, stores
 * that count on the shared game object, and shows the gold and crystal amounts. A click sends the
 * count to the gold exchange. The completion handler then either closes the popup and runs a
 * one-time callback, or opens the insufficient-crystal window.
 */
using Assets.Scripts.GUI.Window;
using UnityEngine;

public class InsufficentGold : InsufficentsBase
{
    public System.Action DoIfUserBuysGold;

    public UILabel BuyGoldLabel;
    public UILabel BuyGoldForCrystalLabel;

    /// <summary>
    /// Must be set before the popup is enabled, since OnEnable reads it.
    /// </summary>
    public float GoldNeeded { get; set; }

    private void OnEnable()
    {
        UIEventListener.Get(BuyInsufficentButton.gameObject).onClick += BuyGoldButtonClicked;

        float crystalAmount = GoldNeeded / LT.GameServerConstants.CrystalToGoldExchangeRate;
        float crystalAmountCurrentRoundUp = Mathf.Ceil(crystalAmount);
        // Crystals are rounded up, so the user can get more gold than needed. Example: 250 needed
        // at rate 100 gives 2.5, rounded to 3 crystals for 300 gold.
        float amountOfGoldTheUserWillGet = crystalAmountCurrentRoundUp * LT.GameServerConstants.CrystalToGoldExchangeRate;
        LT.CrystalsToBeSold = (int)crystalAmountCurrentRoundUp;

        BuyGoldLabel.text = string.Format(Loc.InformationScreen_BuyGold, amountOfGoldTheUserWillGet);
        BuyGoldForCrystalLabel.text = crystalAmountCurrentRoundUp.ToString();
    }

    private void OnDisable()
    {
        UIEventListener.Get(BuyInsufficentButton.gameObject).onClick -= BuyGoldButtonClicked;
    }

    private void BuyGoldButtonClicked(GameObject go)
    {
        if (BuyInsufficentButton.gameObject != go)
        {
            return;
        }

        CommonUiController.PreviousGold = LT.UserData.Gold;
        LT.Game.ExchangeCrystalsForGoldCompleted += Game_ExhangeCrystalsForGoldCompleted;
        LT.Game.ExchangeCrystalsForGold(LT.CrystalsToBeSold);
    }

    private void Game_ExhangeCrystalsForGoldCompleted(bool isSuccessful)
    {
        LT.Game.ExchangeCrystalsForGoldCompleted -= Game_ExhangeCrystalsForGoldCompleted;

        if (isSuccessful)
        {
            WindowController.Instance.CloseChildWindow(WindowIdentifiers.InformationScreenInsufficientGold);

            CommonUiController.ReloadCurrencyPanel(CurrencyPanelAnimationTypes.IncreaseGoldDecreaseCrystal, true, false);

            if (DoIfUserBuysGold != null)
            {
                DoIfUserBuysGold();
                // Cleared after use so a later purchase does not run it again.
                DoIfUserBuysGold = null;
            }
        }
        else
        {
            WindowController.Instance.OpenChildWindow(WindowIdentifiers.InformationScreenInsufficientCrystal, false, true);
        }
    }
}
