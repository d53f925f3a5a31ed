/*
 * Drives a main-menu button that opens a special offer and shows its remaining time. Initialize
 * stores the offer data and shows the button. A CountDown coroutine then refreshes the label once
 * a second from SpecialOfferController until the time runs out, then hides the button and
 * repositions the grid. Enabling and disabling the object start and stop the coroutine, and
 * _isTimerWorking keeps it from being started twice.
 */
using LegendaryLibrary.Models.General.GameData;
using System;
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.GUI.MainMenu.SpecialOffer
{
    public class Button_MainMenu_OpenSpecialOffer : MonoBehaviour
    {
        public UILabel TimerLabel;

        private bool _isTimerWorking;
        private SpecialOfferController.SpecialOfferVisualData _offerVisualData;

        public void Initialize(SpecialOfferController.SpecialOfferVisualData offerVisualData)
        {
            _offerVisualData = offerVisualData;
            this.gameObject.SetActive(true);
            LegendaryTeam.Instance.MainMenuController.MainMenuRightColumnGrid.Reposition();
            // When the object was inactive, SetActive(true) has already started the timer through
            // OnEnable, and the coroutine sets _isTimerWorking before its first yield, so this
            // check prevents a second one.
            if (!_isTimerWorking)
            {
                StartCoroutine("CountDown");
            }
        }

        public void OnClick()
        {
            LegendaryTeam.Instance.MainMenuController.SpecialOfferController.ShowSpecialOffer(_offerVisualData);
        }

        public void OnDisable()
        {
            StartOrStopTimer(false);
        }

        public void OnEnable()
        {
            StartOrStopTimer(true);
        }

        public void StartOrStopTimer(bool shouldStart)
        {
            if (shouldStart)
            {
                if (!_isTimerWorking)
                {
                    StartCoroutine("CountDown");
                }
            }
            else
            {
                if (_isTimerWorking)
                {
                    _isTimerWorking = false;
                    // Stopping by name works because the coroutine is started with the same string
                    // name.
                    StopCoroutine("CountDown");
                }
            }
        }

        IEnumerator CountDown()
        {
            // Without offer data the coroutine ends at once and leaves _isTimerWorking false, so a
            // later Initialize can start it.
            if (_offerVisualData == null)
                yield break;

            _isTimerWorking = true;
            TimeSpan timeLeft = LegendaryTeam.Instance.MainMenuController.SpecialOfferController.GetRemainingTimeForOffer(_offerVisualData.PremiumProductType);
            while (timeLeft.TotalSeconds > 0)
            {
                TimerLabel.text = LegendaryTeamUtils.GetShortTimeWithShortString(timeLeft, true);
                yield return new WaitForSeconds(1f);
                timeLeft = LegendaryTeam.Instance.MainMenuController.SpecialOfferController.GetRemainingTimeForOffer(_offerVisualData.PremiumProductType);
            }
            // The flag is cleared before deactivation so the OnDisable raised by SetActive(false)
            // does not try to stop this finishing coroutine.
            _isTimerWorking = false;
            this.gameObject.SetActive(false);
            LegendaryTeam.Instance.MainMenuController.MainMenuRightColumnGrid.Reposition();
        }
    }
}
