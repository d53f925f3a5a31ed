/*
 * Shows the daily login reward strip. It enlarges and unlocks the slot for the current streak day,
 * checks earlier days, and shows either the collect button or a countdown label, depending on
 * whether rewards can be claimed now. Setup runs on enable and again when the app regains focus. A
 * coroutine started by name ticks the countdown once a second and reruns setup when time runs out.
 * Disabling shrinks and locks the highlighted slot again and stops the timer.
 */
using System;
using System.Collections;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Photon.Operations;
using UnityEngine;

public class Window_MainMenu_DailyReward : MonoBehaviour 
{
	public UISprite[] DaySprites;
	public UISprite[] CheckSprites;
	public UILabel[] DayLabels;
	public UILabel CounterLabel;
	public Button_DailyReward_Collect CollectButton;
	/// <summary>
	/// Index into the per-day arrays, kept between 0 and 4; OnDisable uses it to undo the highlight
	/// that InitializeVariables applied.
	/// </summary>
	private int _currentDay;
	private bool _isTimerCoroutineWorking;
    
	private void Awake()
	{
		for (var i = 0; i < DayLabels.Length; i++)
		{
			DayLabels[i].text = Loc.Get("DailyReward_Reward_" + (i + 1));
		}
	}

	public void OnEnable()
	{
		InitializeVariables();
	}

	public void OnDisable()
	{
		DaySprites[_currentDay].spriteName = "rewards-background-small";
		DaySprites[_currentDay].transform.localScale = Vector2.one*.9f;
		DaySprites[_currentDay].transform.FindChild("Lock").gameObject.SetActive(true);
		DaySprites[_currentDay].Update();

		if (_isTimerCoroutineWorking)
		{
			StopCoroutine("TimerCoroutine");
		}
	}

	private void OnApplicationFocus(bool focusStatus)
	{
		if (focusStatus)
		{
			InitializeVariables();
		}
		else
		{
			if (_isTimerCoroutineWorking)
			{
				StopCoroutine("TimerCoroutine");
			}

			_isTimerCoroutineWorking = false;
		}
	}

	private void InitializeVariables()
	{
		if (!LegendaryTeam.Instance.MainMenuController.OpenDailyRewardWindowButton.CheckDailyRewardsRequirements())
		{
			CollectButton.gameObject.SetActive(false);
			CounterLabel.gameObject.SetActive(true);
			// Started by name so that StopCoroutine("TimerCoroutine") in OnDisable and
			// OnApplicationFocus can stop it.
			StartCoroutine("TimerCoroutine");
		}
		else
		{
			CounterLabel.gameObject.SetActive(false);
			CollectButton.gameObject.SetActive(true);
		}

		var lastLogin = LegendaryTeam.Instance.UserData.LastLoggedOn;

		// Dropping the time of day measures the streak from the midnight that began the last login
		// day.
		var lastLoginDT = new DateTime(lastLogin.Year, lastLogin.Month, lastLogin.Day);
		// Example: last login yesterday at 23:00 and now 10:00 today gives 34 hours, about 1.42
		// days, so the streak is kept; once 48 hours have passed since that midnight, the streak
		// resets to 0.
		_currentDay = DateTime.UtcNow.Subtract(lastLoginDT).TotalDays < 2 //is in streak
			? LegendaryTeam.Instance.UserData.ConsecutiveLogins
			: 0;

		// Streaks longer than five days stay on the last slot, so 7 consecutive logins still
		// highlight index 4.
		if (_currentDay > 4)
		{
			_currentDay = 4;
		}

		DaySprites[_currentDay].spriteName = "rewards-background-big";
		DaySprites[_currentDay].transform.localScale = Vector2.one*1.1f;
		DaySprites[_currentDay].transform.FindChild("Lock").gameObject.SetActive(false);
		DaySprites[_currentDay].Update();

		// Only days before the current one are checked; with _currentDay at 2, checks 0 and 1 are
		// shown.
		for (var i = 0; i < CheckSprites.Length; i++)
		{
			CheckSprites[i].gameObject.SetActive(_currentDay > i);
		}

		DayLabels[_currentDay].text = Loc.Get("DailyReward_Reward_" + (_currentDay + 1));
	}

	private IEnumerator TimerCoroutine()
	{
		_isTimerCoroutineWorking = true;

		// Measured with the game clock LTDateTimeNow, whereas the streak test above uses
		// DateTime.UtcNow.
		var timeDiff = LegendaryTeamUtils.LTDateTimeNow.Subtract(LegendaryTeam.Instance.UserData.LastLoggedOn);
		// Next claim is at the midnight after the last login. A negative value skips the loop.
		var timeLeft = TimeSpan.FromHours(24).Subtract(timeDiff).Subtract(LegendaryTeam.Instance.UserData.LastLoggedOn.TimeOfDay);
		var hasWaited = false;

		// Each pass shows hours, minutes and seconds only, then takes one second off the stored
		// value rather than reading the clock again.
		while (timeLeft.TotalDays > 0)
		{
			hasWaited = true;
			CounterLabel.text = string.Format("{0} {1:00}:{2:00}:{3:00}", Loc.Game_TimeLeft, timeLeft.Hours, timeLeft.Minutes, timeLeft.Seconds);
			yield return new WaitForSeconds(1);
			timeLeft = timeLeft.Subtract(TimeSpan.FromSeconds(1));
		}

		_isTimerCoroutineWorking = false;
		// Without this guard, a countdown that ends at once while rewards are still not claimable
		// would call InitializeVariables, which starts this coroutine again with no yield in
		// between, over and over.
		if (hasWaited || LegendaryTeam.Instance.MainMenuController.OpenDailyRewardWindowButton.CheckDailyRewardsRequirements())
			InitializeVariables(); // recall
    }
}
