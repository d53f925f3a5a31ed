/*
 * Fills one row of the PVE leaderboard. RankingController clones this item and calls PopulateItem
 * with a summary and its list index. PopulateItem fills the labels, highlights the current user's
 * row and places the avatar after a short delay. For rows past the top 20, the rank number comes
 * from the controller's PVE standing through FindAndReturnItemStanding, which follows the layout
 * InitializePVEList builds. A click on the row opens either the user's own profile or the other
 * player's profile.
 */
using Assets.Scripts.GUI.Window;
using LegendaryLibrary.Models.General.ProfileData;
using UnityEngine;

public class RankingPVEScrollViewItem : MonoBehaviour
{
    public UITexture FBUserPicture;
    public UISprite CharacterPicture;
    public UISprite UserLeagueSprite;
    public UISprite BackgroundSprite;
    public UISprite RankSprite;
    public Transform ProfileButton;
    public Transform AvatarContainer;
    public UILabel UserNameLabel;
    public UILabel UserRankLabel;
    public UILabel RankLabel;
    public UILabel UserGuildLabel;
    public UILabel TeamScoreLabel;

    /// <summary>
    /// Cached in Awake; ProfileButtonClick reads UserData through it.
    /// </summary>
    private LegendaryTeam _lt;
    /// <summary>
    /// Set by PopulateItem, so a click before that call has no summary to read.
    /// </summary>
    private ProfileSummary _profileSummary;
    private int _myCurrentStanding;
    int x = 1;

    private void Awake()
    {
        _lt = LegendaryTeam.Instance;
        // The click handler is attached to the whole row object.
        UIEventListener.Get(gameObject).onClick += ProfileButtonClick;
    }

    private void OnDisable()
    {
        // Hidden so the avatar reappears only after the delayed placement in the next
        // PopulateItem.
        AvatarContainer.gameObject.SetActive(false);
    }

    private void ProfileButtonClick(GameObject go)
    {
        // The current user's own row opens the profile window; any other row asks PlayerController
        // to show that player's profile.
        if (_profileSummary.UserID == _lt.UserData.UserId)
        {
            WindowController.Instance.OpenChildWindow(WindowIdentifiers.Profile);
        }
        else
        {
            _lt.CommonUIController.PlayerController.OthersProfileButtonClicked(_profileSummary.UserID, _profileSummary.PlatformUserID);
        }
    }

    public void PopulateItem(ProfileSummary profileSummary, int index)
    {
        // Four-digit zero padding keeps text order equal to row order: index 1 gives "0002", which
        // sorts before "0010".
        transform.name = (index + 1).ToString("0000");
        _profileSummary = profileSummary;

        // Rows past the top 20 take their number from the controller's PVE standing, and an
        // unmatched index shows -1.
        RankLabel.text = index < 20 ? (index + 1).ToString() : FindAndReturnItemStanding(index, LegendaryTeam.Instance.RankingController.CurrentPVEStanding).ToString();

        // The current user's row takes the unread colour, and every other row takes the read
        // colour.
        BackgroundSprite.color = profileSummary.UserID.Equals(LegendaryTeam.Instance.UserData.UserId) ? LegendaryTeam.Instance.CommonUIController.PlayerController.ActivityTabController.UnReadColor : LegendaryTeam.Instance.CommonUIController.PlayerController.ActivityTabController.ReadColor;

        UserNameLabel.text = profileSummary.UserName;
        UserRankLabel.text = profileSummary.Rank.ToString();
        UserLeagueSprite.spriteName = "crystal" + profileSummary.League;
        UserGuildLabel.text = string.IsNullOrEmpty(profileSummary.GuildInfo.GuildName) ? Loc.InboxItem_GuildName_LonelyWarrior : profileSummary.GuildInfo.GuildName;

        // Rounded, then formatted with group separators and no decimals; for example, 12345.6
        // becomes "12,346" under an English culture.
        TeamScoreLabel.text = Mathf.Round(profileSummary.TeamScore).ToString("n0");


        // The avatar is placed 0.15 seconds later, and the lambda captures this call's summary.
        LegendaryTeam.Instance.DoAfterGivenTime(.15f, () =>
        {
            LegendaryTeam.Instance.CommonUIController.AvatarController.PlaceAvatar(profileSummary.PlatformUserID, FBUserPicture, profileSummary.HighestLevelHero, CharacterPicture, true);
            AvatarContainer.gameObject.SetActive(true);
        });
    }

    /// <summary>
    /// Maps a row index to a rank number. Indices below 20 give index + 1. Above that, the mapping
    /// depends on the standing. A standing of 24 or more maps 20..25 to standing−3..standing+2, 23
    /// maps 20..24 to 21..25, 22 maps 20..23 to 21..24, 21 maps 20..22 to 21..23, 20 maps 20..21 to
    /// 21..22, and 19 maps 20 to 21. Any other index or standing returns -1.
    /// </summary>
    public int FindAndReturnItemStanding(int index, int playerCurrentStanding)
    {
        if (index < 20) { return index + 1; }
        else
        {
            if (playerCurrentStanding >= 24)
            {
                switch (index)
                {
                    case 20:
                        return playerCurrentStanding - 3;

                    case 21:
                        return playerCurrentStanding - 2;

                    case 22:
                        return playerCurrentStanding - 1;

                    case 23:
                        return playerCurrentStanding;

                    case 24:
                        return playerCurrentStanding + 1;

                    case 25:
                        return playerCurrentStanding + 2;
                }
            }

            else if (playerCurrentStanding == 23)
            {
                switch (index)
                {
                    case 20:
                        return playerCurrentStanding - 2;

                    case 21:
                        return playerCurrentStanding - 1;

                    case 22:
                        return playerCurrentStanding;

                    case 23:
                        return playerCurrentStanding + 1;

                    case 24:
                        return playerCurrentStanding + 2;
                }
            }

            else if (playerCurrentStanding == 22)
            {
                switch (index)
                {
                    case 20:
                        return playerCurrentStanding - 1;

                    case 21:
                        return playerCurrentStanding;

                    case 22:
                        return playerCurrentStanding + 1;

                    case 23:
                        return playerCurrentStanding + 2;
                }
            }

            else if (playerCurrentStanding == 21)
            {
                switch (index)
                {
                    case 20:
                        return playerCurrentStanding;

                    case 21:
                        return playerCurrentStanding + 1;

                    case 22:
                        return playerCurrentStanding + 2;
                }
            }

            else if (playerCurrentStanding == 20)
            {
                switch (index)
                {
                    case 20:
                        return playerCurrentStanding + 1;

                    case 21:
                        return playerCurrentStanding + 2;
                }
            }

            else if (playerCurrentStanding == 19)
            {
                switch (index)
                {
                    case 20:
                        return playerCurrentStanding + 2;
                }
            }
        }

        return -1;
    }
}
