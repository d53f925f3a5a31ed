using UnityEngine;

/// <summary>
/// The rank panel shown before a fight: the player's rank, the challenge text, and both countries.
/// </summary>
public class RankPanelController : MonoBehaviour
{
    public UILabel RankLabel;
    public UILabel ChallengeLabel;
    public UISprite CountrySprite;
    public UISprite OpponentCountrySprite;

    public void StartRank(string rank, string challengeText, string country, string opponentCountry)
    {
        RankLabel.text = rank;
        ChallengeLabel.text = challengeText;
        CountrySprite.spriteName = country;
        OpponentCountrySprite.spriteName = opponentCountry;
        gameObject.SetActive(true);
    }
}
