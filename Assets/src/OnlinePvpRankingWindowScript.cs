using UnityEngine;

public class OnlinePvpRankingWindowScript : MonoBehaviour {

    void OnEnable()
    {
        LegendaryTeam.Instance.RankingController.SetPVPRankings();
    }
    /// <summary>
    /// Destroys each entry's GameObject and its component, then clears the list so no destroyed
    /// references remain in it.
    /// </summary>
    void OnDisable()
    {
        for (int i = 0; i < LegendaryTeam.Instance.RankingController.RankingPvPList.Count; i++)
        {
            Destroy(LegendaryTeam.Instance.RankingController.RankingPvPList[i].gameObject);
            Destroy(LegendaryTeam.Instance.RankingController.RankingPvPList[i]);
        }
        LegendaryTeam.Instance.RankingController.RankingPvPList.Clear();
    }

}
