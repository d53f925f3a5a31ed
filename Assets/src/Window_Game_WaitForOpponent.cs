/*
 * While the window is enabled, shows a minutes:seconds countdown starting from the server's PvP
 * player timeout, and stops the countdown when the window is disabled.
 */
using System;
using System.Collections;
using UnityEngine;

public class Window_Game_WaitForOpponent : MonoBehaviour
{
    public UILabel TimerCountDownLabel;

    private bool _itemWaitForOpponentCoroutineWorking;

    private void OnEnable()
    {
        StartCoroutine("WaitForOpponentCoroutine");
    }

    private void OnDisable()
    {
        if (_itemWaitForOpponentCoroutineWorking)
        {
            StopCoroutine("WaitForOpponentCoroutine");
        }
    }

    private IEnumerator WaitForOpponentCoroutine()
    {
        _itemWaitForOpponentCoroutineWorking = true;

        var timeLeft = TimeSpan.FromSeconds(LegendaryTeam.Instance.GameServerConstants.PvPPlayerTimeoutDuration);

        // The loop ticks once per second. A zero or negative timeout skips the loop and leaves the
        // label unchanged.
        while (timeLeft.TotalDays > 0)
        {
            // Only the minutes and seconds components are shown, so 90 seconds first displays
            // 01:30.
            TimerCountDownLabel.text = string.Format("{0}:{1}", string.Format("{0:00}", timeLeft.Minutes),
                                                     string.Format("{0:00}", timeLeft.Seconds));

            yield return new WaitForSeconds(1.0f);
            timeLeft = timeLeft.Subtract(TimeSpan.FromSeconds(1));
        }

        _itemWaitForOpponentCoroutineWorking = false;
    }
}
