/*
 * Shows a PvP league badge and rank number, taken from the local user or from the other player's
 * profile depending on ProfileScreenType, and refreshed on every enable.
 */
using LegendaryLibrary.Models.General;
using UnityEngine;

public class ProfilePvpRankScript : MonoBehaviour
{
    public UISprite BadgeSprite;
    public UILabel RankLabel;
    public ProfileScreenType ProfileScreenType;

    private void OnEnable()
    {
        RefreshPvpRankLabel();
    }

    public void RefreshPvpRankLabel()
    {
        if (ProfileScreenType == ProfileScreenType.ProfileController)
        {
            // The badge sprite name is "crystal" followed by the league value.
            BadgeSprite.spriteName = "crystal" + LegendaryTeam.Instance.UserData.PvpData.League;
            RankLabel.text = LegendaryTeam.Instance.UserData.PvpData.Rank.ToString();
        }
        else
        {
            BadgeSprite.spriteName = "crystal" +
                                     LegendaryTeam.Instance.OthersProfile.OtherProfileData.PvpData.League;
            RankLabel.text = LegendaryTeam.Instance.OthersProfile.OtherProfileData.PvpData.Rank.ToString();
        }
    }
}
