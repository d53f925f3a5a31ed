/*
 * Fills and handles one row of the arena friends list. PopulateItem stores the player's ids and
 * shows name, rank and league crystal, adding the guild name when the player is in the user's
 * guild. The avatar is placed 0.4 seconds later through GetUserAvatar. Clicking the row opens the
 * user's own profile window or another player's profile, unless the insufficient-energy screen is
 * open.
 */
using Assets.Scripts.GUI.Window;
using LegendaryLibrary.Models.Documents.Guild;
using LegendaryLibrary.Models.General.CharacterData;
using LegendaryLibrary.Models.General.SocialData;
using UnityEngine;

public class ArenaSelection_Friends_ScrollViewItem : MonoBehaviour
{
    public UISprite CharacterPicture;
    public UITexture FBUserPicture;
    public UISprite LeagueSprite;
    public UILabel RankLabel;
    public UILabel PlayerNameLabel;
    public UILabel PlayerGuildLabel;
    public UISprite BackgroundSprite;
    string _platformUserId;
    string _userId;

    private LegendaryTeam _lt;

    public LegendaryTeam LT { get { return _lt ?? (_lt = LegendaryTeam.Instance); } }

    private void OnClick()
    {
        if (WindowController.Instance.IsWindowOpened(WindowIdentifiers.InformationScreenInsufficientEnergy))
        {
            return;
        }

        if (_userId == LT.UserData.UserId)
        {
            WindowController.Instance.OpenChildWindow(WindowIdentifiers.UserProfileWindow);
        }
        else
        {
            LegendaryTeam.Instance.CommonUIController.PlayerController.OthersProfileButtonClicked(_userId, _platformUserId);
        }
    }

    public void PopulateItem(PlayerMapProgress playerMapProgress)
    {
        _platformUserId = playerMapProgress.PlatformUserID;
        _userId = playerMapProgress.UserID;

        // The user's own row is drawn in full white; every other row is tinted grey.
        BackgroundSprite.color = _userId == LegendaryTeam.Instance.UserData.UserId ? new Color32(255, 255, 255, 255) : new Color32(165, 165, 165, 255);

        PlayerNameLabel.text = playerMapProgress.UserName;
        RankLabel.text = playerMapProgress.UserPvPRank.ToString();
        LeagueSprite.spriteName = "crystal" + playerMapProgress.UserPvPLeague;

        GuildMemberSummary guildMember = null;

        if (LT.GuildController.GuildProfile != null && LT.GuildController.Members.ContainsKey(_userId) == true)
        {
            guildMember = LT.GuildController.Members[_userId];
        }

        if (guildMember != null)
        {
            // Whether the player is a guild member decides which hero picture the avatar uses.
            LegendaryTeam.Instance.DoAfterGivenTime(0.4f, () => GetUserAvatar(guildMember));
            PlayerGuildLabel.text = guildMember.ProfileSummary.GuildInfo.GuildName;
        }
        else
        {
            LegendaryTeam.Instance.DoAfterGivenTime(0.4f, () => GetUserAvatar());
        }
    }

    /// <summary>
    /// Without guild data no hero is known, so the avatar uses CharacterNotDecided. For the user's
    /// own row the highest-levelled hero is computed locally; for other guild members it comes from
    /// their profile summary.
    /// </summary>
    public void GetUserAvatar(GuildMemberSummary guildMember = null)
    {
        if (guildMember == null)
        {
            LegendaryTeam.Instance.CommonUIController.AvatarController.PlaceAvatar(_platformUserId,
                FBUserPicture, CharacterTypes.CharacterNotDecided, CharacterPicture);
            return;
        }

        if (guildMember.ProfileSummary.UserID == LT.UserData.UserId)
        {
            LegendaryTeam.Instance.CommonUIController.AvatarController.PlaceAvatar(_platformUserId, FBUserPicture,
                LT.CommonUIController.PlayerController.FindHighestLeveledHero(false), CharacterPicture);
        }
        else
        {
            LegendaryTeam.Instance.CommonUIController.AvatarController.PlaceAvatar(_platformUserId,
                FBUserPicture, guildMember.ProfileSummary.HighestLevelHero, CharacterPicture);
        }


    }


}
