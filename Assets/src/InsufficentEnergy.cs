/*
 * Runs the not-enough-energy popup. On enable it shows the store price of infinite energy and the
 * crystal cost of refilling to maximum. It also hooks both buy buttons and the one-energy-gained
 * event, and starts a countdown that closes the popup when the wait runs out; OnDisable removes
 * the same handlers. Buying with crystals calls the game's exchange and waits for its completion
 * event. On success it then waits for the currency-panel animation before closing the popup; on
 * failure it opens the insufficient-crystal window.
 */
using System;
using System.Collections;
using Assets.Scripts.GUI.Window;
using LegendaryLibrary.Models.General.GameData;
using UnityEngine;

public class InsufficentEnergy : InsufficentsBase
{
    public UILabel EnergyAmountLabel;
    public UILabel InfiniteEnergyPriceLabel;
    public Transform BuyInfiniteEnergyButton;

    private int crystalAmount;
    private StoreItemInfo _storeItemInfo;
    private string skusId;
    private string priceText;
    private string currencySymbolText;
    private bool _isInfiniteEnergyCoroutineWorking;

    private void OnEnable()
    {
        // The price comes from the payment product found by the SKU of the infinite-refill store
        // item; the currency part is left empty.
        _storeItemInfo = LegendaryTeam.Instance.StoreController.AllStoreItemInfos[PremiumProductType.RefillEnergyInfinite];

        skusId = _storeItemInfo.SkusId;
        priceText = LegendaryTeam.Instance.Payment.ProductList[skusId].price;
        currencySymbolText = string.Empty;
        InfiniteEnergyPriceLabel.text = string.Format("{0} {1}", priceText, currencySymbolText);

        BuyInfiniteEnergyButton.gameObject.GetComponent<BoxCollider>().enabled = true;
        UIEventListener.Get(BuyInsufficentButton.gameObject).onClick += BuyEnergyButtonClicked;
        UIEventListener.Get(BuyInfiniteEnergyButton.gameObject).onClick += BuyInfiniteEnergyClicked;
        LegendaryTeamUtils.EnergyIncreasedByOne += RefreshEnergyBuyLabel;

        // Previous values are recorded so the currency panel can animate from them later.
        CommonUiController.EnergyPanelController.PreviousEnergy = LT.UserData.Energy;
        CommonUiController.PreviousCrystal = LT.UserData.Crystal;

        // Refill cost is the missing energy times the per-energy rate, rounded up. Example: max
        // 30, energy 25, rate 2 gives 10.
        crystalAmount = (int)Mathf.Ceil((LT.GameServerConstants.MaxEnergy - CommonUiController.EnergyPanelController.PreviousEnergy) * LT.GameServerConstants.CrystalsPerEnergy);
        EnergyAmountLabel.text = crystalAmount.ToString();

        var energyNeeded = LT.GameServerConstants.HeroEnergyDeductionAmount - LT.UserData.Energy;
        var remainingTime = LegendaryTeamUtils.CurrentRemainingTime;
        // The wait is the current countdown plus three minutes for each missing unit after the
        // first. Example: deduction 5 and energy 2 leave 3 needed, so (3 - 1) * 3 = 6 minutes are
        // added to the remaining time.
        var timeNeeded = TimeSpan.FromMinutes((energyNeeded - 1) * 3);
        var totalRemainingTime = timeNeeded + remainingTime;
        var remainingTimeText = string.Format("{0:00}:{1:00}", totalRemainingTime.Minutes, totalRemainingTime.Seconds);
        InsufficentLabel.text = Loc.InformationScreen_NotEnoughEnergy;
        // No countdown starts when the total is zero or negative.
        if (totalRemainingTime.TotalSeconds > 0)
        {
            StartCoroutine(TimerRoutine(totalRemainingTime));
        }

        LT.StoreController.ActivateStoreEvents();
    }

    private void OnDisable()
    {
        LegendaryTeamUtils.EnergyIncreasedByOne -= RefreshEnergyBuyLabel;
        UIEventListener.Get(BuyInsufficentButton.gameObject).onClick -= BuyEnergyButtonClicked;
        UIEventListener.Get(BuyInfiniteEnergyButton.gameObject).onClick -= BuyInfiniteEnergyClicked;

        LT.StoreController.DeactivateStoreEvents();
    }

    private void BuyEnergyButtonClicked(GameObject go)
    {
        // Ignores clicks from other objects and does nothing when energy is already at maximum.
        if (BuyInsufficentButton.gameObject != go || LT.UserData.Energy == LT.GameServerConstants.MaxEnergy)
        {
            return;
        }

        // Label refreshes stop once a purchase starts, so the shown cost no longer changes.
        LegendaryTeamUtils.EnergyIncreasedByOne -= RefreshEnergyBuyLabel;

        CommonUiController.PreviousCrystal = LT.UserData.Crystal;
        CommonUiController.EnergyPanelController.PreviousEnergy = LT.UserData.Energy;

        crystalAmount = 0;
        crystalAmount = (int)Mathf.Ceil((LT.GameServerConstants.MaxEnergy - CommonUiController.EnergyPanelController.PreviousEnergy) * LT.GameServerConstants.CrystalsPerEnergy);
        // The completion handler removes itself on its first call, so each click gets one
        // callback.
        LT.Game.ExchangeCrystalsForEnergyCompleted += Game_ExchangeCrystalsForEnergyCompleted;
        LT.Game.ExchangeCrystalsForEnergy(crystalAmount * 4);
    }

    private void BuyInfiniteEnergyClicked(GameObject go)
    {
        if (BuyInfiniteEnergyButton.gameObject != go)
        {
            return;
        }

        LegendaryTeam.Instance.StoreController.PurchaseItem(_storeItemInfo.SkusId);

        // Started by name on the common UI controller, so the coroutine belongs to that object
        // rather than to this popup.
        LT.CommonUIController.StartCoroutine("InfiniteEnergyCoroutine");
    }

    private void RefreshEnergyBuyLabel()
    {
        CommonUiController.EnergyPanelController.PreviousEnergy = LT.UserData.Energy;

        // Uses energy plus one. Example: max 30, energy 25, rate 2 gives (30 - 26) * 2 = 8.
        crystalAmount = (int)Mathf.Ceil((LT.GameServerConstants.MaxEnergy - (CommonUiController.EnergyPanelController.PreviousEnergy + 1)) * LT.GameServerConstants.CrystalsPerEnergy);
        EnergyAmountLabel.text = crystalAmount.ToString();
    }

    private void Game_ExchangeCrystalsForEnergyCompleted(bool isSuccessful)
    {
        LT.Game.ExchangeCrystalsForEnergyCompleted -= Game_ExchangeCrystalsForEnergyCompleted;

        if (!isSuccessful)
        {
            // Failure opens the insufficient-crystal window and leaves this popup open.
            WindowController.Instance.OpenChildWindow(WindowIdentifiers.InformationScreenInsufficientCrystal, false, true);
        }
        else
        {
            CommonUIController.IncreaseCurrencyAnimationFinished += OnIncreaseCurrencyAnimationFinished;
            // On success the popup closes only after the currency animation finishes, through the
            // one-shot handler below. The second argument says whether the main menu is the
            // current window.
            LT.CommonUIController.ReloadCurrencyPanel(CurrencyPanelAnimationTypes.IncreaseEnergyDecreaseCrystal, LT.CurrentWindow == LegendaryTeamWindows.MainMenu, true);
        }
    }

    private void OnIncreaseCurrencyAnimationFinished()
    {
        CommonUIController.IncreaseCurrencyAnimationFinished -= OnIncreaseCurrencyAnimationFinished;
        WindowController.Instance.CloseChildWindow(WindowIdentifiers.InformationScreenInsufficientEnergy);
    }

    private IEnumerator TimerRoutine(TimeSpan totalRemainingTime)
    {
        // Waits one second per step; each OnEnable starts a fresh routine with a newly computed
        // total.
        while (totalRemainingTime.TotalSeconds > 0)
        {
            yield return new WaitForSeconds(1f);
            totalRemainingTime = totalRemainingTime.Subtract(TimeSpan.FromSeconds(1));
        }

        WindowController.Instance.CloseChildWindow(WindowIdentifiers.InformationScreenInsufficientEnergy);
    }
}
