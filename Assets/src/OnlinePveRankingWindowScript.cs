using UnityEngine;

public class OnlinePveRankingWindowScript : MonoBehaviour {

	void OnEnable()
	{
		LegendaryTeam.Instance.RankingController.SetPVERankings ();
	}
    /// <summary>
    /// Destroys each entry's GameObject and component, then clears the list so it holds no
    /// destroyed references.
    /// </summary>
    void OnDisable()
    {
        for (int i = 0; i < LegendaryTeam.Instance.RankingController.RankingPvEList.Count; i++)
        {
            Destroy(LegendaryTeam.Instance.RankingController.RankingPvEList[i].gameObject);
            Destroy(LegendaryTeam.Instance.RankingController.RankingPvEList[i]);
        }
        LegendaryTeam.Instance.RankingController.RankingPvEList.Clear();
    }
}
