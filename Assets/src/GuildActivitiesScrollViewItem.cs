/*
 * Fills one pooled row of the guild activity list from an activity feed item. PopulateItem
 * branches on the feed type. Member activities show that member's name, league, avatar and rank
 * with a localized message. Guild-feature changes show the guild leader's details and, for visual
 * updates, the guild flag. ArrangeVisualsVisibility sets clickability, the avatar container and
 * the flag for each case, and setPlayerInformations writes the player fields. Because rows are
 * pooled, any field a branch does not set keeps its value from the row's previous use.
 */
using System;
using System.Resources;
using Assets.Dranolio.PanScrollView;
using LegendaryLibrary.Models.Documents.Guild;
using LegendaryLibrary.Models.General.Activity;
using UnityEngine;

public class GuildActivitiesScrollViewItem : PanScrollViewItem<ActivityFeedItem>
{
	/// <summary>
	/// Filled from LegendaryTeam.Instance on the first read of LT and reused after that.
	/// </summary>
	private LegendaryTeam _lt;

	public LegendaryTeam LT
	{
		get { return _lt ?? (_lt = LegendaryTeam.Instance); }
	}

	public GuildMemberActivity GuildMemberActivity;
	public GuildFeaturesChangedActivity GuildFeaturesChangedActivity;
	public UITexture FBUserPicture;
	public UISprite CharacterPicture;
	public UILabel UserNameLabel;
	public UILabel UserRankLabel;
	public UILabel ActivityLabel;
	public UILabel ActivityTimeLabel;
	public UISprite UserLeagueSprite;
	public UISprite BackgroundSprite;
	public Transform RemoveButton;	
	public Transform AvatarContainer;
	public UISprite SpriteFlag;
	public UISprite SpriteFlagIcon;
	public UISprite SpriteFlagBackground;

	private bool _isRead;
	private bool _isProfilePictureDownloaded;
	private bool _isClickable;
	private string _uniqueId;
	private string _previousUrl;
	private ActivityFeedItem _activityFeedItem;

	public override void PopulateItem(ActivityFeedItem guildMemberActivityFeedItem)
	{
		// Names the object by its one-based index padded to four digits, so Index 6 becomes
		// "0007".
		transform.name = (Index + 1).ToString("0000");

		// Reset to clickable before each populate; ArrangeVisualsVisibility then sets the final
		// value for the branch taken.
		_isClickable = true;

		switch (guildMemberActivityFeedItem.ActivityFeedType)
		{
				case ActivityFeedTypes.GuildMemberActivity:
				GuildMemberActivity = (GuildMemberActivity)guildMemberActivityFeedItem;
				// Shows the activity date relative to the game's current time.
				ActivityTimeLabel.text = LegendaryTeamUtils.GetTime(GuildMemberActivity.ActivityDate,LegendaryTeamUtils.LTDateTimeNow);
				_uniqueId = GuildMemberActivity.ActivityID;

				switch (GuildMemberActivity.GuildMemberActivityType)
				{
					case GuildMemberActivityTypes.Applied:
						// Every member activity case calls setPlayerInformations, so the row shows
						// the acting member's profile.
						ArrangeVisualsVisibility(true);
						setPlayerInformations(GuildMemberActivity);
						ActivityLabel.text = string.Format(Loc.Guild_Activity_RequestInvitation, GuildMemberActivity.ProfileSummary.UserName);
						break;
					case GuildMemberActivityTypes.InviteCanceled:
						ArrangeVisualsVisibility(true);
						setPlayerInformations(GuildMemberActivity);
						ActivityLabel.text = string.Format(Loc.Guild_Activity_InvitationDeclinedByPlayer, GuildMemberActivity.ProfileSummary.UserName);
						break;
					case GuildMemberActivityTypes.ApplyCanceled:
						ArrangeVisualsVisibility(true);
						setPlayerInformations(GuildMemberActivity);
						// This message also needs the guild name from the member's profile.
						ActivityLabel.text = string.Format(Loc.Guild_Activity_RequestInviteDeclinedByGuild, GuildMemberActivity.ProfileSummary.UserName, GuildMemberActivity.ProfileSummary.GuildInfo.GuildName);
						break;
					case GuildMemberActivityTypes.ApplyAccepted:
						ArrangeVisualsVisibility(true);
						ActivityLabel.text = string.Format(Loc.Guild_Invitation_AcceptedBy, GuildMemberActivity.ProfileSummary.UserName);
						setPlayerInformations(GuildMemberActivity);
						break;

					case GuildMemberActivityTypes.Joined:
						ArrangeVisualsVisibility(true);
						setPlayerInformations(GuildMemberActivity);
						ActivityLabel.text = string.Format(Loc.Guild_Activity_IsJoinedTo, GuildMemberActivity.ProfileSummary.UserName);
						break;

					case GuildMemberActivityTypes.InvitationAccepted:
						ArrangeVisualsVisibility(true);
						ActivityLabel.text = string.Format(Loc.Guild_Activity_Join, GuildMemberActivity.ProfileSummary.UserName);
						setPlayerInformations(GuildMemberActivity);
						break;

					case GuildMemberActivityTypes.Left:
						ArrangeVisualsVisibility(true);
						ActivityLabel.text = string.Format(Loc.Guild_Activity_Leave, GuildMemberActivity.ProfileSummary.UserName);
						setPlayerInformations(GuildMemberActivity);
						break;

					case GuildMemberActivityTypes.Removed:
						ArrangeVisualsVisibility(true);
						ActivityLabel.text = string.Format(Loc.Guild_Activity_IsKickedFrom, GuildMemberActivity.ProfileSummary.UserName);
						setPlayerInformations(GuildMemberActivity);
						break;

					case GuildMemberActivityTypes.RankChanged:
						ArrangeVisualsVisibility(true);
						setPlayerInformations(GuildMemberActivity);
						// Only Moderator and Member ranks produce a message; any other rank leaves
						// ActivityLabel with the text from the row's previous use.
						if (GuildMemberActivity.ProfileSummary.GuildInfo.GuildRank == GuildRanks.Moderator)
						{
							ActivityLabel.text = string.Format(Loc.Guild_Activity_IsPromotedTo, GuildMemberActivity.ProfileSummary.UserName, Loc.Guild_Role_Moderator);
						}
						else if (GuildMemberActivity.ProfileSummary.GuildInfo.GuildRank == GuildRanks.Member)
						{
							ActivityLabel.text = string.Format(Loc.Guild_Activity_IsDemotedTo, GuildMemberActivity.ProfileSummary.UserName);
						}
						break;
				}


				break;

			 case ActivityFeedTypes.GuildFeaturesChangedActivity:
				var guildFeaturesChangedActivity = (GuildFeaturesChangedActivity)guildMemberActivityFeedItem;
				ActivityTimeLabel.text = LegendaryTeamUtils.GetTime(guildFeaturesChangedActivity.ActivityDate,LegendaryTeamUtils.LTDateTimeNow);

				// Starts with the avatar hidden and the flag shown. The privacy and description
				// cases below switch back to the avatar with no flag, and UpdatedVisuals repeats
				// this same call.
				ArrangeVisualsVisibility(false, guildFeaturesChangedActivity.GuildVisuals);

				switch (guildFeaturesChangedActivity.GuildFeaturesChangedActivityType)
				{
					case GuildFeaturesChangedActivityTypes.UpdatedVisuals:
						ArrangeVisualsVisibility(false, guildFeaturesChangedActivity.GuildVisuals);
						ActivityLabel.text = Loc.Guild_Activity_Visuals_Changed;
						break;

					case GuildFeaturesChangedActivityTypes.PrivacyChanged:
						ArrangeVisualsVisibility(true);
						ActivityLabel.text = Loc.Guild_Activity_Privacy_Changed;
						break;

					case GuildFeaturesChangedActivityTypes.DescriptionChanged:
						ArrangeVisualsVisibility(true);
						ActivityLabel.text = Loc.Guild_Activity_Description_Changed;
						break;
				}

				// Writes the leader's details into the row. If several members have Leader rank,
				// the last one in the member list wins. If none does, the player fields keep their
				// earlier values.
				foreach (var member in LegendaryTeam.Instance.GuildController.GuildProfile.Members)
				{
					if(member.ProfileSummary.GuildInfo.GuildRank != GuildRanks.Leader)continue;

					UserNameLabel.text = member.ProfileSummary.UserName;
					UserLeagueSprite.spriteName = string.Format("crystal{0}", member.ProfileSummary.League);
					LT.CommonUIController.AvatarController.PlaceAvatar(
						member.ProfileSummary.PlatformUserID,
						FBUserPicture,
						member.ProfileSummary.HighestLevelHero,
						CharacterPicture,
						false);
					UserRankLabel.text = member.ProfileSummary.Rank.ToString();
				}

				_uniqueId = guildFeaturesChangedActivity.ActivityID;

				break;
		}

		// Every row gets the read colour, whatever the activity.
		BackgroundSprite.color = LT.CommonUIController.PlayerController.ActivityTabController.ReadColor;
	}

	private void setPlayerInformations(GuildMemberActivity guildMemberActivity)
	{
		UserNameLabel.text = guildMemberActivity.ProfileSummary.UserName;
		// The league number picks the sprite, so league 3 gives "crystal3".
		UserLeagueSprite.spriteName = string.Format("crystal{0}", guildMemberActivity.ProfileSummary.League);
		LT.CommonUIController.AvatarController.PlaceAvatar(
			guildMemberActivity.ProfileSummary.PlatformUserID,
			FBUserPicture,
			guildMemberActivity.ProfileSummary.HighestLevelHero,
			CharacterPicture,
			false);
		UserRankLabel.text = guildMemberActivity.ProfileSummary.Rank.ToString();
	}

	/// <summary>
	/// Clickable rows get press scaling and the avatar container, and non-clickable rows lose both.
	/// The flag group (the parent of SpriteFlag) is shown and filled only when visuals are passed,
	/// so a call with null hides it.
	/// </summary>
	private void ArrangeVisualsVisibility(bool isProfileClickable,GuildVisuals guildVisuals = null)
	{
		if (isProfileClickable)
		{
			_isClickable = true;
			GetComponent<UIButtonScale>().enabled = true;
			AvatarContainer.gameObject.SetActive(true);
		}
		else
		{
			_isClickable = false;
			GetComponent<UIButtonScale>().enabled = false;
			AvatarContainer.gameObject.SetActive(false);
		}

		if (guildVisuals != null)
		{
			SpriteFlag.transform.parent.gameObject.SetActive(true);
			// PlaceFlagVisual receives the three sprites by ref, so it can replace the references
			// held in these fields.
			LT.GuildController.PlaceFlagVisual(guildVisuals,ref SpriteFlag,ref SpriteFlagIcon,ref SpriteFlagBackground);
		}
		else
		{
			SpriteFlag.transform.parent.gameObject.SetActive(false);
		}
	}
}
