/*
 * Shows the time left on the running gem-upgrade slot and the crystal price to finish it at once,
 * and lets the player pay that price. Enabling starts a once-per-second countdown coroutine and
 * hooks the boost button, and disabling undoes both. A click records the current crystals, listens
 * once for the server result and sends the boost request. On success the slot's completion time is
 * set to now and the window closes after the crystal decrease animation. On failure it closes and
 * then shows the latest error, and it also closes itself when the countdown reaches zero.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using LegendaryLibrary.Models.Documents.User;
using Assets.Scripts.GUI.Window;
using LegendaryLibrary.Models.General;

public class Window_ItemUpgrade_BoostUpgrade : MonoBehaviour
{
    //references
    private LegendaryTeam _lt;
    private CommonUIController _commonUiController;
    
    public UILabel LabelBoostUpgradeDesc;
    public UILabel LabelCrystalAmount;
    public Transform ButtonBoostUpgrade;

    //other
    private bool _itemUpgradeTimeCoroutineWorking;

    void Awake()
    {
        _lt = LegendaryTeam.Instance;
        _commonUiController = _lt.CommonUIController;
    }

	void OnEnable()
	{
	    // Reset before starting, because a coroutine stopped in OnDisable never reaches its own
	    // reset, and the guard at its start would otherwise make it exit at once.
	    _itemUpgradeTimeCoroutineWorking = false;
        // Started by name so that StopCoroutine with the same string in OnDisable can stop it;
        // Unity only stops string-started coroutines that way.
        StartCoroutine("ItemUpgradeTimeCoroutine");

        UIEventListener.Get(ButtonBoostUpgrade.gameObject).onClick += BoostButtonClicked;
	}

    void OnDisable()
    {
        if (_itemUpgradeTimeCoroutineWorking)
        {
            StopCoroutine("ItemUpgradeTimeCoroutine");
        }

        UIEventListener.Get(ButtonBoostUpgrade.gameObject).onClick -= BoostButtonClicked;
    }

    IEnumerator ItemUpgradeTimeCoroutine()
    {
        // Guard against running a second countdown while one is active.
        if (_itemUpgradeTimeCoroutineWorking)
        {
            yield break;
        }

        _itemUpgradeTimeCoroutineWorking = true;
        var upgradeCompleteTime = LegendaryTeam.Instance.UserData.UpgradeGemSlot.CompleteAt;
        // The remaining time is computed once from the slot's completion time and is then counted
        // down locally by one second per pass.
        var timeLeft = upgradeCompleteTime.Subtract(LegendaryTeamUtils.LTDateTimeNow);

        // TotalDays is positive for any remaining time, so the loop runs until the count reaches
        // zero or below.
        while (timeLeft.TotalDays > 0)
        {
            LabelBoostUpgradeDesc.text = Loc.Game_TimeLeft + Environment.NewLine + LegendaryTeamUtils.GetShortTimeWithLongString(timeLeft);
            // The price is the remaining minutes times the server rate, rounded up and kept at 0
            // or more. For example, 90 seconds left at 3 crystals per minute gives ceil(4.5) = 5.
            // The special item analysis tutorial step shows 0.
            LabelCrystalAmount.text = LegendaryTeam.Instance.CurrentTutorialStep == TutorialSteps.ItemAnalysisSpecial ? "0" : Math.Max(0, Convert.ToInt32(Math.Ceiling(timeLeft.TotalMinutes * _lt.GameServerConstants.CrystalsPerUpgradeMinute))).ToString();
            yield return new WaitForSeconds(1);
            timeLeft = timeLeft.Subtract(TimeSpan.FromSeconds(1));
        }

        _itemUpgradeTimeCoroutineWorking = false;

        // close pop-up window
        WindowController.Instance.CloseChildWindow(WindowIdentifiers.Window_ItemUpgrade_BoostUpgrade, VisibleResourceBars.Automatic);
    }

    void BoostButtonClicked(GameObject go)
    {
        // Ignores clicks from any object other than the boost button.
        if (go != ButtonBoostUpgrade.gameObject) return;

        // trigger button pressed animation
        _commonUiController.FireGuiButtonPressed();

        // save the tempCrystal which is prior the boostcost.
        _commonUiController.PreviousCrystal = _lt.UserData.Crystal;

        //set events
        _lt.Game.BoostPrepareUpgradeGemSpeedCompleted += Game_BoostUpgradeGemSpeedCompleted;

        //do network process
        _lt.Game.BoostPrepareUpgradeGemSpeed();
    }

    //----------------------------------------------
    // EVENT LISTENERS
    //----------------------------------------------

    private void Game_BoostUpgradeGemSpeedCompleted(bool isSuccessful)
    {
        // handle event.
        _lt.Game.BoostPrepareUpgradeGemSpeedCompleted -= Game_BoostUpgradeGemSpeedCompleted;

        if (isSuccessful)
        {
            // do client modifications

            // upgradebutton passed.
            UpgradeGemSlots upgradeGemSlot = _lt.UserData.UpgradeGemSlot;
            // Marks the production as finished locally, without waiting for the countdown.
            upgradeGemSlot.CompleteAt = LegendaryTeamUtils.LTDateTimeNow;

            // Closing waits for the crystal decrease animation, and that handler removes itself
            // when it is called.
            CommonUIController.DecreaseCurrencyAnimationFinished += BoostUpgrade_DecreaseCurrencyAnimationFinished;
            _commonUiController.ReloadCurrencyPanel(CurrencyPanelAnimationTypes.DecreaseCrystal, true, false);
        }
        else
        {
            // close pop-up window, then show the error information
            WindowController.Instance.CloseChildWindow(WindowIdentifiers.Window_ItemUpgrade_BoostUpgrade, VisibleResourceBars.Automatic, () =>
            {
                // Runs as the close callback, so the error screen appears only after the pop-up is
                // gone.
                _lt.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, _lt.Game.LatestError,
                    0, 0, "InformationScreen_", true, string.Empty, string.Empty, InformationScreenButtons.None);
            });
        }
    }

    void BoostUpgrade_DecreaseCurrencyAnimationFinished()
    {
        CommonUIController.DecreaseCurrencyAnimationFinished -= BoostUpgrade_DecreaseCurrencyAnimationFinished;
        // close pop-up window
        WindowController.Instance.CloseChildWindow(WindowIdentifiers.Window_ItemUpgrade_BoostUpgrade, VisibleResourceBars.Automatic);
    }
}
