/*
 * Fills one row of the duel ranking. RankingController instantiates the row and calls PopulateItem
 * with a profile and its list index. PopulateItem names the object by its padded index and fills
 * the labels. For rows past the top twenty it reads the controller's CurrentPVPStanding through
 * FindAndReturnItemStanding. A click either opens the player's own profile window or asks for
 * another player's profile. The avatar appears 0.15 seconds after population and is hidden again
 * whenever the row is disabled.
 */
using Assets.Scripts.GUI.Window;
using LegendaryLibrary.Models.General.ProfileData;
using UnityEngine;

/// <summary>
/// Row for the duel ranking; same layout as the team row but shows wins and win rate instead of
/// team score.
/// </summary>
public class RankingScrollViewItem : MonoBehaviour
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
    public UILabel WinsLabel;
    public UILabel WinRateLabel;

    public UILabel UserGuildLabel;

    /// <summary>
    /// Cached in Awake; ProfileButtonClick reaches user data and controllers through it.
    /// </summary>
    private LegendaryTeam _lt;
    /// <summary>
    /// Set by PopulateItem and read by ProfileButtonClick, so a click always targets the most
    /// recently populated profile.
    /// </summary>
    private ProfileSummary _profileSummary;
    private int _myCurrentStanding;
    int x = 1;

    private void Awake()
    {
        _lt = LegendaryTeam.Instance;
        // Registered once in Awake on the row's own GameObject, so repopulating the row adds no
        // further handlers.
        UIEventListener.Get(gameObject).onClick += ProfileButtonClick;
    }

    private void OnDisable()
    {
        // Pairs with the delayed SetActive(true) in PopulateItem, so a reused row shows no avatar
        // until placement runs again.
        AvatarContainer.gameObject.SetActive(false);
    }

    private void ProfileButtonClick(GameObject go)
    {
        // Compares the row's UserID with the signed-in user; any other row passes both its IDs on
        // to the player controller.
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
        // Padding to four digits keeps a name sort in list order, e.g. index 20 becomes "0021".
        transform.name = (index + 1).ToString("0000");
        _profileSummary = profileSummary;

        // Rows beyond the top twenty take their rank from the PVP standing, e.g. standing 22 at
        // index 20 shows 21.
        RankLabel.text = index < 20 ? (index + 1).ToString() : FindAndReturnItemStanding(index, LegendaryTeam.Instance.RankingController.CurrentPVPStanding).ToString();
        // Your own row gets the unread colour and every other row the read colour, which marks you
        // in the list.
        BackgroundSprite.color = profileSummary.UserID.Equals(LegendaryTeam.Instance.UserData.UserId) ? LegendaryTeam.Instance.CommonUIController.PlayerController.ActivityTabController.UnReadColor : LegendaryTeam.Instance.CommonUIController.PlayerController.ActivityTabController.ReadColor;

        UserNameLabel.text = profileSummary.UserName;
        UserRankLabel.text = profileSummary.Rank.ToString();
        UserLeagueSprite.spriteName = "crystal" + profileSummary.League;
        // A null or empty guild name falls back to Loc.InboxItem_GuildName_LonelyWarrior.
        UserGuildLabel.text = string.IsNullOrEmpty(profileSummary.GuildInfo.GuildName) ? Loc.InboxItem_GuildName_LonelyWarrior : profileSummary.GuildInfo.GuildName;

        // WinLossRatio is treated as a percentage here and in the wins formula below.
        WinRateLabel.text = string.Format("{0}%", profileSummary.WinLossRatio.ToString("n0"));
        // Wins are derived from match count and the percentage, e.g. 0.01 × 40 matches × 55 = 22.
        WinsLabel.text = Mathf.RoundToInt(0.01f * profileSummary.TotalMatchCount * profileSummary.WinLossRatio).ToString();

        // The container becomes visible only after PlaceAvatar has run inside this delayed
        // callback.
        LegendaryTeam.Instance.DoAfterGivenTime(.15f, () =>
        {
            LegendaryTeam.Instance.CommonUIController.AvatarController.PlaceAvatar(profileSummary.PlatformUserID, FBUserPicture, profileSummary.HighestLevelHero, CharacterPicture, true);
            AvatarContainer.gameObject.SetActive(true);
        });
    }

    /// <summary>
    /// Same index-to-rank mapping as the team row; keep both in step with the controller's list
    /// layout. Returns -1 for uncovered cases.
    /// </summary>
    public int FindAndReturnItemStanding(int index, int playerCurrentStanding)
    {
        // Top-twenty rows are their own rank, matching the direct index+1 used in PopulateItem.
        if (index < 20) { return index + 1; }
        else
        {
            // Standing 30 gives ranks 27 to 32 for indices 20 to 25: three players above, the
            // player at index 23, then two below.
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
                // At 23 the player sits at index 22, so index 20 shows 21.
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
                // At 22 the player sits at index 21, with one player above at index 20.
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
                // At 21 the player fills index 20, followed by two players after.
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
                // At 20 the player is already in the top list, so indices 20 and 21 show 21 and
                // 22.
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
                // At 19 only index 20 is covered, shown as 21.
                switch (index)
                {
                    case 20:
                        return playerCurrentStanding + 2;
                }
            }
        }

        // Reached for standings below 19 and for indices beyond the cases above; the label then
        // shows -1.
        return -1;
    }
}
