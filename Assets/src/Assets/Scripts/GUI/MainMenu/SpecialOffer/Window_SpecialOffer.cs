/*
 * Shows one special offer panel and counts down its remaining time in TimerLabel once per second
 * until the offer expires, then hides this window and re-lays out the main menu's right column
 * grid. ShowSpecialOffer stores the offer data and starts the timer. StartOrStopTimer and the
 * _isTimerWorking flag keep at most one CountDown coroutine running. The coroutine is stopped when
 * the object is disabled or the application loses focus, and restarted when focus returns.
 */
using System.Collections;
using Assets.Scripts.Models;
using UnityEngine;

namespace Assets.Scripts.GUI.MainMenu.SpecialOffer
{
    public class Window_SpecialOffer : MonoBehaviour
    {
        public UILabel TimerLabel;

        private SpecialOfferController.SpecialOfferVisualData _specialOfferData;
        private StoreItemInfo _itemInfo;
        /// <summary>
        /// Set true on CountDown's first step, which runs synchronously inside StartCoroutine, and
        /// cleared when the countdown ends or is stopped.
        /// </summary>
        private bool _isTimerWorking;

        private void OnDisable()
        {
            StartOrStopTimer(false);
        }

        private void OnApplicationFocus(bool focusStatus)
        {
            StartOrStopTimer(focusStatus);
        }

        public void ShowSpecialOffer(SpecialOfferController.SpecialOfferVisualData specialOfferVisualData, StoreItemInfo itemInfo)
        {
            _specialOfferData = specialOfferVisualData;
            _itemInfo = itemInfo;
            specialOfferVisualData.OfferTransform.gameObject.SetActive(true);
            LegendaryTeam.Instance.DoAfterFixedUpdate(() => { StartOrStopTimer(true); });
        }

        private IEnumerator CountDown()
        {
            _isTimerWorking = true;

            // The remaining time is re-read from the controller each second instead of being
            // decremented locally, so a restart after losing focus shows the current value.
            var timeLeft = LegendaryTeam.Instance.MainMenuController.SpecialOfferController.GetRemainingTimeForOffer(_specialOfferData.PremiumProductType);

            while (timeLeft.TotalSeconds > 0)
            {
                TimerLabel.text = string.Format("({0} {1})", Loc.Common_ExpiresIn.ToUpper(CommonUIController.UserCultereInfo), LegendaryTeamUtils.GetShortTimeWithShortString(timeLeft, true));

                yield return new WaitForSeconds(1f);
                timeLeft = LegendaryTeam.Instance.MainMenuController.SpecialOfferController.GetRemainingTimeForOffer(_specialOfferData.PremiumProductType);
            }

            _isTimerWorking = false;
            gameObject.SetActive(false);
            LegendaryTeam.Instance.MainMenuController.MainMenuRightColumnGrid.Reposition();
            //  Will reposition Grid in MainMenuWindow after specialOffer timer is updated and becomes deactivated.
        }

        public void StartOrStopTimer(bool shouldStart)
        {
            if (shouldStart)
            {
                // The coroutine is started by name because StopCoroutine with a string only stops
                // coroutines that were started with that same name string.
                if (!_isTimerWorking)
                    StartCoroutine("CountDown");
            }
            else
            {
                if (_isTimerWorking)
                {
                    _isTimerWorking = false;
                    StopCoroutine("CountDown");
                }
            }
        }

        public void Buy()
        {
            LegendaryTeam.Instance.MainMenuController.SpecialOfferController.Buy(_specialOfferData.PremiumProductType);
        }
    }
}
