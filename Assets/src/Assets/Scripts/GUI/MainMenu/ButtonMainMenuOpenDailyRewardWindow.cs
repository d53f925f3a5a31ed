/*
 * Shows a main menu button that either invites the player to claim a daily reward or counts down
 * to the next one. Its visibility follows the tutorial step: it is set in Awake and again on each
 * step change. On enable it subscribes to window and reward-collection events and calls
 * InitializeVariables. That call picks the claim state, a once-a-second countdown coroutine, or
 * waiting for authentication when no user data exists yet. The countdown and a completed
 * collection both call InitializeVariables again, so the label switches between claim text and
 * timer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.GUI.Window;
using LegendaryLibrary;
using LegendaryLibrary.Models.General;
using UnityEngine;

namespace Assets.Scripts.GUI.MainMenu
{
    public class ButtonMainMenuOpenDailyRewardWindow : MonoBehaviour
    {

        public UISprite DailyRewardSprite;
        public UILabel DailyRewardLabel;
        public ButtonAnimationController ChestAnimationController;

        /// <summary>
        /// True while a TimerCoroutine run is counting down. It blocks a second concurrent run. A
        /// run stopped by name never reaches the line that clears it, so InitializeVariables resets
        /// it before each start.
        /// </summary>
        private bool _isTimerCoroutineWorking;

        void Awake()
        {
            // Subscribed once in Awake and removed only at destroy, so tutorial changes can
            // re-enable this object even while it is inactive.
            LegendaryTeam.Instance.TutorialStepChanged += TutorialStepChanged;
            // Hidden until the tutorial is past MainMenu1; TutorialStepChanged applies the same
            // rule later.
            gameObject.SetActive(LegendaryTeam.Instance.CurrentTutorialStep > TutorialSteps.MainMenu1);
        }

        void OnEnable()
        {
            // These subscriptions mirror the removals in OnDisable, so handlers are attached only
            // while the button is active.
            WindowController.WindowOpening += DailyReward_WindowOpening;
            WindowController.WindowClosed += DailyReward_WindowClosed;
            LegendaryTeam.Instance.Game.CollectRewardsCompleted += DailyReward_CollectRewardsCompleted;

            InitializeVariables();
            LegendaryTeam.Instance.MainMenuController.MainMenuRightColumnGrid.Reposition();
        }

        void OnDisable()
        {
            WindowController.WindowOpening -= DailyReward_WindowOpening;
            WindowController.WindowClosed -= DailyReward_WindowClosed;
            LegendaryTeam.Instance.Game.CollectRewardsCompleted -= DailyReward_CollectRewardsCompleted;

            if (_isTimerCoroutineWorking)
            {
                // Stopping by name affects only runs started with the string overload, which both
                // starts in this class use.
                StopCoroutine("TimerCoroutine");
            }
        }

        void OnDestroy()
        {
            LegendaryTeam.Instance.TutorialStepChanged -= TutorialStepChanged;
            // Also removes the authentication handler, which stays subscribed when authentication
            // fails or never finishes.
            LegendaryTeam.Instance.Game.AuthenticationCompleted -= Game_AuthenticationCompleted;
        }

        void OnClick()
        {
            LegendaryTeam.Instance.CommonUIController.FireGuiButtonPressed();
            WindowController.Instance.OpenChildWindow(WindowIdentifiers.MainMenuDailyRewards, true, true,VisibleResourceBars.Current, null);
        }

        /// <summary>
        /// True when the game is online, user data exists, the clock is past the last login and the
        /// calendar date has changed, or when the last login equals registration. Example: last
        /// login 23:50 on 5 March and now 00:10 on 6 March gives different Day values, so the
        /// reward is claimable. 5 March against 5 April is caught by the Month check.
        /// </summary>
        public bool CheckDailyRewardsRequirements()
        {
            return (LegendaryTeam.Instance.Game is OnlineMode) && LegendaryTeam.Instance.UserData != null && //we should have logged in and our userdata should exist
                   (LegendaryTeamUtils.LTDateTimeNow > LegendaryTeam.Instance.UserData.LastLoggedOn && //time should be changed
                   (LegendaryTeamUtils.LTDateTimeNow.Day != LegendaryTeam.Instance.UserData.LastLoggedOn.Day ||
                    LegendaryTeamUtils.LTDateTimeNow.Month != LegendaryTeam.Instance.UserData.LastLoggedOn.Month || //should be changed in next day OR next month OR next year(Last Year)
                    LegendaryTeamUtils.LTDateTimeNow.Year != LegendaryTeam.Instance.UserData.LastLoggedOn.Year ||
                    LegendaryTeam.Instance.UserData.LastLoggedOn == LegendaryTeam.Instance.UserData.RegisteredOn)); // Or player logged in at first time
        }

        private void InitializeVariables()
        {
            // The claim state shows claim text and animates the chest without starting a timer.
            if (CheckDailyRewardsRequirements())
            {
                DailyRewardLabel.text = Loc.DailyRewards_Claim; ;
                ChestAnimationController.StartAnimations();
                return;
            }

            if (LegendaryTeam.Instance.UserData != null)
            {
                // Cleared here because a run halted by StopCoroutine leaves the flag true, and the
                // new run would otherwise exit at once.
                _isTimerCoroutineWorking = false;
                StartCoroutine("TimerCoroutine");
            }
            else
            {
                // The countdown needs UserData.LastLoggedOn, so without user data it waits for
                // sign-in.
                LegendaryTeam.Instance.Game.AuthenticationCompleted += Game_AuthenticationCompleted;
            }
        }

        void Game_AuthenticationCompleted(bool isSuccessful, string userID)
        {
            if (!isSuccessful)
                return;
            // Unsubscribes only on success, so a failed attempt leaves the handler waiting for the
            // next one.
            LegendaryTeam.Instance.Game.AuthenticationCompleted -= Game_AuthenticationCompleted;
            // Unity cannot start a coroutine on an inactive object; OnEnable will start the timer
            // later through InitializeVariables.
            if (gameObject.activeInHierarchy)
            {
                StartCoroutine("TimerCoroutine");
            }
        }

        /// <summary>
        /// Pausing leaves _isTimerCoroutineWorking set. Resuming goes through InitializeVariables,
        /// which clears the flag and may show the claim state instead of the timer.
        /// </summary>
        public void StopOrResumeDailyRewardTimer(bool shouldResume)
        {
            if (shouldResume)
            {
                InitializeVariables();
            }
            else
            {
                StopCoroutine("TimerCoroutine");
            }
        }

        /// <summary>
        /// Counts down to the midnight after the last login, once a second; a second concurrent run exits
        /// at once.
        /// </summary>
        private IEnumerator TimerCoroutine()
        {
            if (_isTimerCoroutineWorking)
                yield break;

            _isTimerCoroutineWorking = true;
            TimeSpan timeDiff = LegendaryTeamUtils.LTDateTimeNow.Subtract(LegendaryTeam.Instance.UserData.LastLoggedOn);
            // Example: last login at 08:00 and 10h since then leaves 6h to midnight, shown as 06:00:00.
            TimeSpan timeLeft = TimeSpan.FromHours(24) - timeDiff - LegendaryTeam.Instance.UserData.LastLoggedOn.TimeOfDay;
            bool hasWaited = false;
            // TotalDays stays positive while any time is left. The label shows only hours, minutes
            // and seconds.
            while (timeLeft.TotalDays > 0)
            {
                hasWaited = true;
                DailyRewardLabel.text = string.Format("{0:00}:{1:00}:{2:00}", timeLeft.Hours, timeLeft.Minutes, timeLeft.Seconds);
                // Stopped on each tick so the chest stays still during the countdown.
                ChestAnimationController.StopAnimations();
                yield return new WaitForSeconds(1f);
                timeLeft = timeLeft.Subtract(TimeSpan.FromSeconds(1));
            }
            _isTimerCoroutineWorking = false;
            // If the loop never ran and nothing is claimable, it stops here. Calling
            // InitializeVariables would start another run that also ends without yielding.
            if (hasWaited || CheckDailyRewardsRequirements())
                InitializeVariables();
        }

        void TutorialStepChanged(TutorialSteps tutorialStep)
        {
            gameObject.SetActive(tutorialStep > TutorialSteps.MainMenu1);
        }

        void DailyReward_WindowOpening(WindowData windowData)
        {
            if (windowData.WindowIdentifier != WindowIdentifiers.MainMenuDailyRewards)
                return;

            // Only the daily reward window changes this flag; other windows return above.
            LegendaryTeam.Instance.IsDailyRewardScreenOpened = true;
        }

        void DailyReward_WindowClosed(WindowData windowData)
        {
            if (windowData.WindowIdentifier != WindowIdentifiers.MainMenuDailyRewards)
                return;

            LegendaryTeam.Instance.IsDailyRewardScreenOpened = false;
        }

        void DailyReward_CollectRewardsCompleted(bool isSuccessful, int day)
        {
            // Runs whatever the success value or day, so even a failed collection re-checks
            // whether a claim is possible.
            LegendaryTeam.Instance.IsDailyRewardScreenOpened = false;
            InitializeVariables();
        }
    }
}
