using UnityEngine;

public class RankItem : MonoBehaviour
{
    public UISprite RankSprite;
    public UILabel RankLabel;

    void OnEnable()
    {
        // Rank shown on enable is not clickable; callers must pass true to enable the collider.
        InitializeRank(false);
    }
    /// <summary>
    /// Initializes the rank.
    /// </summary>
    /// <param name="canClickable">if set to <c>true</c> [can clickable].</param>
    public void InitializeRank(bool canClickable = true)
    {
        // Skipped until user data exists, leaving the collider and labels unchanged.
        if (LegendaryTeam.Instance.UserData == null)
        {
            return;
        }

        GetComponent<Collider>().enabled = canClickable;

        LegendaryTeamUtils.InitializeRank(RankSprite, RankLabel);

    }
}
