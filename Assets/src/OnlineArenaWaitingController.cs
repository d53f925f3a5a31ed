/*
 * Counts seconds in the queue while enabled. Each enable resets the count to zero and starts a
 * string-named coroutine, which the matching string StopCoroutine ends on disable.
 */
using System.Collections;
using UnityEngine;

public class OnlineArenaWaitingController : MonoBehaviour
{
    public UILabel TimeInQueueLabel;

    private int _timePassed;

    private void OnEnable()
    {
        _timePassed = 0;
        StartCoroutine("UpdateTimer");
    }

    private void OnDisable()
    {
        StopCoroutine("UpdateTimer");
    }

    private IEnumerator UpdateTimer()
    {
        while (true)
        {
            TimeInQueueLabel.text = LegendaryTeamUtils.GetTimeString(_timePassed);
            _timePassed++;
            yield return new WaitForSeconds(1);
        }
    }
}
