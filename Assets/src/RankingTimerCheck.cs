using Assets.Scripts.GUI.Window;
using UnityEngine;
using System.Collections;

public class RankingTimerCheck : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Only waits 600 seconds and yields nothing further; a caller gets no refresh from it alone.
    /// </summary>
    public IEnumerator WaitForNextRankingCheck()
    {
        yield return new WaitForSeconds(600);
    }
}
