/*
 * Shows a countdown for the current goblins' spoil offer on TimerLabel, updated once a second, and
 * hides its own game object when the time runs out. Enabling starts the CountDown coroutine after
 * the next fixed update, and disabling stops it. The _isTimerWorking flag keeps a second CountDown
 * from starting while one runs. When the time runs out it clears the controller's CurrentOfferSet
 * and checks again one second later.
 */
using System.Collections;
using UnityEngine;

public class Button_GoblinsSpoil_Button : MonoBehaviour
{
    public UILabel TimerLabel;

    private bool _isTimerWorking;

    void OnEnable()
    {
        LegendaryTeam.Instance.DoAfterFixedUpdate(() => StartOrStopTimer(true));
    }
    void OnDisable()
    {
        StartOrStopTimer(false);
    }

    IEnumerator CountDown()
    {
        _isTimerWorking = true;
        
        // Remaining time is read again from the controller on each tick rather than counted down
        // locally, so the label follows any change the controller makes.
        var timeLeft = LegendaryTeam.Instance.MapController.GoblinsSpoilController.GetRemainingTimeForOffer();
        while (timeLeft.TotalSeconds > 0)
        {
            TimerLabel.text = string.Format("{0}", LegendaryTeamUtils.GetShortTimeWithShortString(timeLeft, true));
            yield return new WaitForSeconds(1);
            timeLeft = LegendaryTeam.Instance.MapController.GoblinsSpoilController.GetRemainingTimeForOffer();
        }
        _isTimerWorking = false;

        // Deactivating fires OnDisable, but _isTimerWorking is already false, so
        // StartOrStopTimer(false) returns without touching the coroutine.
        gameObject.SetActive(false);
        LegendaryTeam.Instance.MapController.GoblinsSpoilController.CurrentOfferSet = null; //To fetch new offer when arrive at post

        // One second later the button reappears only if a new CurrentOfferSet has been set and it
        // still has time left; otherwise it stays hidden.
        LegendaryTeam.Instance.DoAfterGivenTime(1, () =>
        {
            if (LegendaryTeam.Instance.MapController.GoblinsSpoilController.CurrentOfferSet != null)
            {
                if (LegendaryTeam.Instance.MapController.GoblinsSpoilController.GetRemainingTimeForOffer().TotalSeconds > 0)
                {
                    gameObject.SetActive(true);
                }
            }
        });
    }

    public void StartOrStopTimer(bool shouldStart)
    {
        if (shouldStart)
        {
            // The coroutine is started by name because StopCoroutine with a string only stops
            // coroutines that were started with that same string.
            if (!_isTimerWorking)
                StartCoroutine("CountDown");
        }
        else
        {
            if (!_isTimerWorking)
                return;
            _isTimerWorking = false;
            StopCoroutine("CountDown");
        }
    }
}
