/*
 * Shows a guild's profile panel and runs the guild actions on it: loading profiles, joining,
 * leaving, sending gifts to members and saving flag edits. Each server call uses the same pattern:
 * subscribe a handler to PhotonGameClient.OperationResponseReceived, send the request through
 * GuildController, and in the handler skip other operation codes, unsubscribe, then branch on
 * success or ReturnCode. Loaded profiles are decoded from a byte array into a GuildProfile. The
 * user's own guild is cached in GuildController.GuildProfile and any other viewed guild in
 * OtherGuildProfile. ArrangeAppropriateDetailsObjectsForCurrentUser then fills the labels, flag
 * and buttons, and a deferred step refreshes the member scroll view. Private fields carry context
 * from a request to its handler: the view mode, the guild being joined and the member receiving a
 * gift.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.GUI.Window;
using ExitGames.Client.Photon;
using LegendaryLibrary;
using LegendaryLibrary.Models.Documents.Guild;
using LegendaryLibrary.Models.General.ProfileData;
using LegendaryLibrary.Photon.Operations;
using UnityEngine;

public class Window_Guild_GuildProfile : MonoBehaviour
{
	/// <summary>
	/// Scene references assigned in the Unity inspector; the methods below only toggle, position or
	/// fill them and never create them.
	/// </summary>
	public UILabel LabelJoinOrSendRequestToGuild;
	public UILabel RankLabel;
	public UILabel MembersFieldLabel;
	public UILabel MembersLabel;
	public UILabel SupportLabel;
	public UILabel ApprovalToJoinLabel;
	public UILabel FounderLabel;
	public UILabel DescriptionLabel;
	public UILabel GiftLevelLabel;
	public UILabel GiftLevelProgressBarLabel;
	public UIProgressBar GiftLevelProgressBar;
	public UISprite FlagSprite;
	public UISprite FlagIconSprite;
	public UISprite FlagBackgroundSprite;
	public Transform EditFlagButtonTransform;
	public Transform LeaveGuildButton;
	public Transform EditSettingsButtonTransform;
	public Transform BackButtonTransform;
	public Transform TopBarTransform;
	public Transform LeaderTrasnform;
	public Transform GiftLevelProgressBarTransform;
	public GuildProfilePlayerScrollView GuildProfileScrollView;
	public GuildProfilePlayerScrollViewItem CurrentProfileScrollViewItem;
	/// <summary>
	/// Sorted copy of the displayed guild's members, handed to the scroll view; replaced on every
	/// InitiliazeGuildProfile call.
	/// </summary>
	private List<GuildMemberSummary> _guildMemberSummaries = new List<GuildMemberSummary>();
	private LegendaryTeam _lt;
	/// <summary>
	/// Member targeted by the latest SendGiftToUser call; SendGiftToGuildMemberResponse and
	/// AddUserToLimitedUsers read it, so only one gift target is tracked at a time.
	/// </summary>
	private GuildMemberSummary _currentGuildMemberSummaryToSendGift;
	/// <summary>
	/// Set by JoinGuild and read by JoinGuildResponse only to put the guild name into the
	/// request-sent message.
	/// </summary>
	private GuildProfile _currentGuildProfileToJoin;
	/// <summary>
	/// Overwritten on every GetOrInitializeGuildProfile call; GetGuildProfileResponse reads it to
	/// decide whether the decoded profile becomes GuildProfile or OtherGuildProfile.
	/// </summary>
	private bool _isMyGuildDetails;

	public LegendaryTeam LT
	{
		// Resolves LegendaryTeam.Instance on first access and reuses the cached reference
		// afterwards.
		get { return _lt ?? (_lt = LegendaryTeam.Instance); }
	}

	private void Awake()
	{
		// Sets the static members caption once; ArrangeAppropriateDetailsObjectsForCurrentUser
		// fills the separate MembersLabel with the count.
		MembersFieldLabel.text = Loc.Guild_Profile_Members + ": ";
	}

	private void OnEnable()
	{
		// Hides the shared no-members title each time the panel is enabled;
		// ArrangeAppropriateDetailsObjectsForCurrentUser shows it again only when the guild has
		// zero members.
		LegendaryTeam.Instance.GuildController.LabelCommonNoObjectTitle.gameObject.SetActive(false);
	}

	/// <summary>
	/// We dont need any cache becasue if user already open the guild menu and open it again It lets get new guild profile always.
	/// </summary>
	public void GetGuildProfileForTheFirstTime()
	{
		// A user with no GuildInfo or an empty guild ID gets an immediate failure event and no
		// server request. The null check comes first, so GuildID is never read from a null
		// GuildInfo.
		if (LT.UserData.GuildInfo == null || String.IsNullOrEmpty(LT.UserData.GuildInfo.GuildID))
		{
			LT.GuildController.FireGetUserGuildProfileCompleted(false, null);
			return;
		}
		// The handler is attached before the request is sent, so it is already listening when the
		// response is raised.
		PhotonGameClient.OperationResponseReceived += GetGuildProfileForTheFirstTimeResponse;
		LT.GuildController.GetGuildProfile(LT.UserData.GuildInfo.GuildID);
	}

	/// <summary>
	/// When use clicked guild tab in main menu (First Time)
	/// </summary>
	private void GetGuildProfileForTheFirstTimeResponse(OperationCode operationCode, OperationResponse operationResponse, bool isSuccess)
	{
		// The event delivers responses for every operation, so this handler ignores other codes
		// and stays subscribed until a GetGuildProfile response arrives.
		if (operationCode != OperationCode.GetGuildProfile) return;
		Debug.Log("GetGuildProfileForTheFirstTimeResponse.cs : GetGuildProfileForTheFirstTimeResponse with error code : " + (ErrorCode)operationResponse.ReturnCode);
		PhotonGameClient.OperationResponseReceived -= GetGuildProfileForTheFirstTimeResponse;
		if (isSuccess)
		{
			var guilProfileByteData = (byte[])operationResponse.Parameters[(byte)ParameterCode.GuildData];
			var byteStream = new ByteStream(guilProfileByteData, false);
			var guildProfile = new GuildProfile(byteStream);

			// Caches the profile, raises the completion event, stamps the update time and starts
			// the controller's coroutine by string name. That name must match a coroutine method
			// on GuildController.
			LT.GuildController.GuildProfile = guildProfile;

			//for getting the notification undread activity count on the windows
			LT.GuildController.FireGetUserGuildProfileCompleted(true, guildProfile);
			LT.GuildController.LastGuildProfileUpdateTime = LegendaryTeamUtils.LTDateTimeNow;
			LT.GuildController.StartCoroutine("GetGuildProfileCoroutine");
		}
		else if (operationResponse.ReturnCode == (int)ErrorCode.GuildProfileNotExist)
		{
			// Clearing the cached profile makes later UI code treat the user as guildless, because
			// ArrangeAppropriateDetailsObjectsForCurrentUser checks GuildProfile for null.
			LT.GuildController.GuildProfile = null;
			LT.GuildController.FireGetUserGuildProfileCompleted(false, null);
		}
		else
		{
			LT.GuildController.FireGetUserGuildProfileCompleted(false, null);
		}
	}

	/// <summary>
	/// This function is for getting the guild profile
	/// </summary>
	/// <param name="isMyGuildDetails"> >> IMPORTANT: Along with isMyGuildDetails parameter there must be guildIdToGetDetailsID also!</param>
	/// <param name="guildIdToGetDetailsID"> Guild ID To get the details.</param>
	/// <param name="forceToGet">If this is active then it just refresh the guild page again</param>
	public void GetOrInitializeGuildProfile(bool isMyGuildDetails, string guildIdToGetDetailsID = "", bool forceToGet = false)
	{
		// Stored before any request is sent, so the response handler routes the result according
		// to this call's mode.
		_isMyGuildDetails = isMyGuildDetails;
		if (isMyGuildDetails)
		{
			// Own-guild mode with an empty guild ID returns without touching the UI or the
			// map-progress request below.
			if (String.IsNullOrEmpty(LT.UserData.GuildInfo.GuildID))
			{ return; }

			// Without a cached profile, or when forced, the UI is filled later in
			// GetGuildProfileResponse. Otherwise the cached profile is shown immediately.
			if (LT.GuildController.GuildProfile == null || forceToGet) // If local guildProfile is null get it
			{
				PhotonGameClient.OperationResponseReceived += GetGuildProfileResponse;
				LT.GuildController.GetGuildProfile(LT.UserData.GuildInfo.GuildID);
			}
			else
			{
				LT.GuildController.ChangeTab(GuildTabObjects.MainWindow);
				InitiliazeGuildProfile(LT.GuildController.GuildProfile);
			}

			// Map progress is reset and requested again on every own-guild call, whether or not
			// the profile came from the cache.
			LT.SocialControl.AlreadyGetMapProgress = false;
			LT.SocialControl.GetUserMapProgressData();
		}
		else
		{
			// If the requested guild is the user's own cached guild and no refresh is forced, only
			// the main tab is shown. Example: GuildProfile.GuildID "A", requested "A", forceToGet
			// false gives ChangeTab(MainWindow) and no request.
			if (LT.GuildController.GuildProfile != null && LT.GuildController.GuildProfile.GuildID == guildIdToGetDetailsID && !forceToGet)  // if this is my guild details and my guild profile is not null then dont call again!
			{
				LT.GuildController.ChangeTab(GuildTabObjects.MainWindow);
			}
			else
			{
				// OtherGuildProfile holds one guild. A different ID or a forced refresh triggers a
				// request, and the response replaces the cached other guild.
				if (LT.GuildController.OtherGuildProfile == null || LT.GuildController.OtherGuildProfile.GuildID != guildIdToGetDetailsID || forceToGet)
				{
					PhotonGameClient.OperationResponseReceived += GetGuildProfileResponse;
					LT.GuildController.GetGuildProfile(guildIdToGetDetailsID);
				}
				else
				{
					InitiliazeGuildProfile(LT.GuildController.OtherGuildProfile);
				}
			}
		}
	}

	/// <summary>
	/// When use clicked guild tab in main menu
	/// </summary>
	private void GetGuildProfileResponse(OperationCode operationCode, OperationResponse operationResponse, bool isSuccess)
	{
		// Same filter as the first-time handler: other operation codes pass through and the
		// subscription stays in place.
		if (operationCode != OperationCode.GetGuildProfile) return;

		Debug.LogWarning("Get Guild Profile Response with error code : " + (ErrorCode)operationResponse.ReturnCode);
		PhotonGameClient.OperationResponseReceived -= GetGuildProfileResponse;
		if (isSuccess)
		{
			var guilProfileByteData = (byte[])operationResponse.Parameters[(byte)ParameterCode.GuildData];
			var byteStream = new ByteStream(guilProfileByteData, false);
			var guildProfile = new GuildProfile(byteStream);

			// Routing depends on the _isMyGuildDetails value from the most recent
			// GetOrInitializeGuildProfile call. Only the own-guild path raises the completion
			// event.
			if (_isMyGuildDetails)
			{
				LT.GuildController.GuildProfile = guildProfile;
				//for getting the notification undread activity count on the windows
				LT.GuildController.FireGetUserGuildProfileCompleted(true, guildProfile);
			}
			else
				LT.GuildController.OtherGuildProfile = guildProfile;

			// The profile is cached even if the guild window has closed, but the UI is filled only
			// while it is open.
			if (WindowController.Instance.IsWindowOpened(WindowIdentifiers.Guild))
				InitiliazeGuildProfile(guildProfile);

			LT.SocialControl.AlreadyGetMapProgress = false;
			LT.SocialControl.GetUserMapProgressData();
		}
		else if (operationResponse.ReturnCode == (int)ErrorCode.GuildProfileNotExist)
		{
			// The error name is stored in LatestError and shown, then the main tab is rebuilt for
			// the user's current state.
			LT.Game.LatestError = ErrorCode.GuildProfileNotExist.ToString();
			LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, LT.Game.LatestError, 0, 0, "InformationScreen_");
			LT.GuildController.ChangeTab(GuildTabObjects.MainWindow);
			LT.GuildController.GuildMainWindowController.OpenAppropriateWindowForCurrentUser();
		}
		else if (_isMyGuildDetails)
			LT.GuildController.FireGetUserGuildProfileCompleted(false, null);
	}

	/// <summary>
	/// It will be filli with guild profile informations
	/// </summary>
	/// <param name="guildProfile"></param>
	private void InitiliazeGuildProfile(GuildProfile guildProfile)
	{
		// Labels and buttons are set first, then the member list is built for the scroll view.
		ArrangeAppropriateDetailsObjectsForCurrentUser(guildProfile);

		_guildMemberSummaries = guildProfile.Members.ToList();
		// Sorts by TeamScore in descending order because p2 is compared with p1. Example: scores
		// 10, 30, 20 become 30, 20, 10.
		_guildMemberSummaries.Sort((p1, p2) => p2.ProfileSummary.TeamScore.CompareTo(p1.ProfileSummary.TeamScore));

		// The scroll view refresh runs 0.3 seconds later. The lambda reads the
		// _guildMemberSummaries field when it runs, so a newer call inside that window supplies
		// the list it uses.
		LT.DoAfterGivenTime(0.3f, () =>
		{
			GuildProfileScrollView.ClearData();
			// Initialize is used on the first fill and UpdateData afterwards. Reset and
			// Grid.Reposition then lay the rows out again.
			if (!GuildProfileScrollView.IsInitialized)
				GuildProfileScrollView.Initialize(_guildMemberSummaries);
			else
				GuildProfileScrollView.UpdateData(_guildMemberSummaries);
			GuildProfileScrollView.Reset();
			GuildProfileScrollView.Grid.Reposition();
		});
	}

	private void ArrangeAppropriateDetailsObjectsForCurrentUser(GuildProfile guildProfile)
	{
		#region AboutGuild

		LT.GuildController.LabelCommonGuildTitle.text = guildProfile.Name;
		LT.GuildController.LabelCommonGuildTitle.gameObject.SetActive(true);
		LT.GuildController.LabelCommonNoObjectTitle.text = Loc.Guild_Profile_NoUser;
		// The no-members title and the top bar are mutually exclusive, both driven by
		// Members.Count.
		LT.GuildController.LabelCommonNoObjectTitle.gameObject.SetActive(guildProfile.Members.Count <= 0);
		TopBarTransform.gameObject.SetActive(guildProfile.Members.Count > 0);
		LT.GuildController.PlaceFlagVisual(guildProfile.Visuals, ref FlagSprite, ref FlagIconSprite, ref FlagBackgroundSprite);
		DescriptionLabel.text = guildProfile.GuildDescription;
		ApprovalToJoinLabel.text = guildProfile.IsPrivate ? Loc.InfoScreen_Yes : Loc.InfoScreen_No;
		MembersLabel.text = String.Format("{0} ({1})", Loc.Guild_Profile_Members, guildProfile.MemberCount);
		// A rank of zero or less is shown as "-".
		RankLabel.text = (guildProfile.Rank <= 0 ? "-" : guildProfile.Rank.ToString());
		// The support label appears only when the displayed guild is the user's own cached guild.
		SupportLabel.gameObject.SetActive(LT.GuildController.GuildProfile != null && guildProfile.GuildID == LT.GuildController.GuildProfile.GuildID);
		GiftLevelLabel.text = guildProfile.GiftLevel.ToString();

		string findLeaderUserName = String.Empty;
		string findCaptainUserName = String.Empty;
		// The loop stops at the first creator, while the captain name keeps the last captain seen
		// before that. Example: [captain X, captain Y, creator Z] shows Z; [member, captain X,
		// captain Y] shows Y; no creator or captain shows "-----".
		foreach (GuildMemberSummary memberSummary in guildProfile.Members)
		{
			if (memberSummary.ProfileSummary.GuildInfo.GuildRank == GuildRanks.creator)
			{
				findLeaderUserName = memberSummary.ProfileSummary.UserName;
				break;
			}
			if (memberSummary.ProfileSummary.GuildInfo.GuildRank == GuildRanks.captain)
			{
				findCaptainUserName = memberSummary.ProfileSummary.UserName;
			}
		}

		if (!String.IsNullOrEmpty(findLeaderUserName))
		{
			FounderLabel.text = findLeaderUserName;
		}
		else if (!String.IsNullOrEmpty(findCaptainUserName))
		{
			FounderLabel.text = findCaptainUserName;
		}
		else
		{
			FounderLabel.text = "-----";
		}

		// On the main tab the back button is hidden and the title sits at x -303. From any other
		// tab the GuildDetails list window is opened, the back button shown and the title moved to
		// x -213.
		if (LT.GuildController.CurrentWindow == GuildTabObjects.MainWindow)
		{
			BackButtonTransform.gameObject.SetActive(false);
			LT.GuildController.LabelCommonGuildTitle.transform.localPosition = new Vector3(-303f, 290f, 0);
		}
		else
		{
			LT.GuildController.GuildListWindowController.OpenWindow(GuildListWindows.GuildDetails);
			BackButtonTransform.gameObject.SetActive(true);
			LT.GuildController.LabelCommonGuildTitle.transform.localPosition = new Vector3(-213f, 290f, 0);
		}

		#endregion

		#region WhatIsAppropriateForCurrentUser

		// There are three cases: the user has no guild (join button and leader area shown), the
		// user views their own guild (gift bar plus rank-based buttons), or the user views another
		// guild while in one (all actions hidden).
		if (LT.GuildController.GuildProfile == null) //User hasnt got a guild before!
		{
			EditFlagButtonTransform.gameObject.SetActive(false);
			EditSettingsButtonTransform.gameObject.SetActive(false);
			GiftLevelProgressBarTransform.gameObject.SetActive(false);
			LeaveGuildButton.gameObject.SetActive(false);
			LeaderTrasnform.gameObject.SetActive(true);
			LabelJoinOrSendRequestToGuild.text = Loc.Guild_Join;
			LabelJoinOrSendRequestToGuild.transform.parent.gameObject.SetActive(true);
		}
		else if (LT.GuildController.GuildProfile.GuildID == guildProfile.GuildID) // User is in the current guild for this gui
		{
			LeaderTrasnform.gameObject.SetActive(false);
			GiftLevelProgressBarTransform.gameObject.SetActive(true);
			// The gift progress bar is refreshed from the displayed profile's level and points
			// each time the own guild is shown.
			SetGuildLevelAndExperience(guildProfile.GiftLevel, guildProfile.GiftPoints);
			// Only member, captain and creator are handled. Any other rank leaves the join,
			// edit-flag and leave objects as they were last set, while edit settings still follows
			// the creator check below.
			switch (LT.GuildController.CurrentUserGuildRank)
			{
				case GuildRanks.member:
					LabelJoinOrSendRequestToGuild.transform.parent.gameObject.SetActive(false);
					EditFlagButtonTransform.gameObject.SetActive(false);
					LeaveGuildButton.gameObject.SetActive(true);
					break;
				case GuildRanks.captain:
					EditFlagButtonTransform.gameObject.SetActive(false);
					LabelJoinOrSendRequestToGuild.transform.parent.gameObject.SetActive(false);
					LeaveGuildButton.gameObject.SetActive(true);
					break;
				case GuildRanks.creator:
					LabelJoinOrSendRequestToGuild.transform.parent.gameObject.SetActive(false);
					EditFlagButtonTransform.gameObject.SetActive(true);
					LeaveGuildButton.gameObject.SetActive(true);
					break;
			}
			EditSettingsButtonTransform.gameObject.SetActive(LT.GuildController.CurrentUserGuildRank == GuildRanks.creator);
		}
		else
		{
			LabelJoinOrSendRequestToGuild.transform.parent.gameObject.SetActive(false);
			EditFlagButtonTransform.gameObject.SetActive(false);
			LeaderTrasnform.gameObject.SetActive(false);
			GiftLevelProgressBarTransform.gameObject.SetActive(false);
			LeaveGuildButton.gameObject.SetActive(false);
			EditSettingsButtonTransform.gameObject.SetActive(false);
		}

		#endregion
	}

	/// <summary>
	/// It will be filli with rank and experience datas.
	/// </summary>
	public void SetGuildLevelAndExperience(int giftLevel, int giftExperience)
	{
		// The bar target is giftLevel * 750 points. percent uses integer division, and the bar's
		// fill is 1 / value, which equals experience divided by the target.
		int percent;
		float value;
		// With no experience, experience is shown as 0 and level is raised to at least 1. Because
		// 100 is below any level * 750, percent is always 0 here, and the bar gets the small fill
		// 1 / (level * 750).
		if (giftExperience <= 0)
		{
			giftExperience = 0;
			if (giftLevel <= 0)
				giftLevel = 1;

			percent = 100 / (giftLevel * 750);
			value = (giftLevel * 750);
		}
		else
		{
			// Example: level 2, experience 300 gives a target of 1500, percent 20, value 5, a bar
			// fill of 0.2 and the label "300 / 1500 %20".
			percent = giftExperience * 100 / (giftLevel * 750);
			value = ((giftLevel * 750f) / giftExperience);
		}
		GiftLevelProgressBar.value = 1f / value;
		GiftLevelProgressBarLabel.text = String.Format("{0} / {1} %{2}", giftExperience, (giftLevel * 750), percent);
	}

	#region AboutGuild

	/// <summary>
	/// Checks the requirements of the join guild. if user use it on editor then it will be faster it but checks in the server too.
	/// </summary>
	/// <param name="guildProfile">Current Guild to check..</param>
	private bool CheckJoinGuildRequirements(GuildProfile guildProfile)
	{
		// A guild counts as full once MemberCount reaches MemberLimit. Example: limit 30 and count
		// 30 shows the full message and sends no join request.
		if (guildProfile.MemberLimit <= guildProfile.MemberCount) // if total guild member count is equal or bigger to memberlimit of the current guild!
		{
			LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, Loc.Guild_GuildFull);
			return false;
		}
		return true;
	}

	public void JoinGuild(GuildProfile guildProfile)
	{
		if (!CheckJoinGuildRequirements(guildProfile)) return;

		// Stored before sending so the response handler can name the guild in its messages.
		_currentGuildProfileToJoin = guildProfile;
		PhotonGameClient.OperationResponseReceived += JoinGuildResponse;
		LT.GuildController.JoinGuild(guildProfile.GuildID);
	}

	private void JoinGuildResponse(OperationCode operationCode, OperationResponse operationResponse, bool isSuccess)
	{
		if (operationCode != OperationCode.JoinGuild)
		{
			return;
		}

		Debug.LogWarning("Join Guild Response with error code : " + (ErrorCode)operationResponse.ReturnCode);
		PhotonGameClient.OperationResponseReceived -= JoinGuildResponse;

		// Each return code gets its own message. Only the OK branch carries and decodes GuildData.
		if (operationResponse.ReturnCode == (int)ErrorCode.AlreadySendRequestInvitation)
		{
			LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, String.Format(Loc.Guild_Join_Request_Send, _currentGuildProfileToJoin.Name));
		}
		else if (operationResponse.ReturnCode == (int)ErrorCode.AlreadyRequestedInvitation)
		{
			LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, Loc.Guild_Join_AlreadyRequestedInvitation);
		}
		else if (operationResponse.ReturnCode == (int)ErrorCode.OK)
		{
			var guildProfileByteData = (byte[])operationResponse.Parameters[(byte)ParameterCode.GuildData];
			var byteStream = new ByteStream(guildProfileByteData, false);
			var joinedGuildProfile = new GuildProfile(byteStream);

			LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, String.Format(Loc.Guild_Join_Successful, joinedGuildProfile.Name));
			// The user subscribes to a chat channel named by the joined guild's ID, and the user
			// data and profile are set with rank member.
			LT.ChatController.SubscribeToChannel(joinedGuildProfile.GuildID);

			LT.GuildController.SetUserDataAndGuildProfile(joinedGuildProfile, GuildRanks.member);
			// The viewed other guild is dropped because it is now cached as the user's own guild.
			LT.GuildController.OtherGuildProfile = null;

			// Tabs are rebuilt only while the guild window is open. The title is moved to the
			// main-window position and the completion event is raised either way.
			if (WindowController.Instance.IsWindowOpened(WindowIdentifiers.Guild))
			{
				LT.GuildController.ArrangeTabButtonsForCurrentUser();
				LT.GuildController.ChangeTab(GuildTabObjects.MainWindow);
			}
			LegendaryTeam.Instance.GuildController.LabelCommonGuildTitle.transform.localPosition = new Vector3(-303f, 290f, 0);
			LT.GuildController.FireGetUserGuildProfileCompleted(true, joinedGuildProfile);
			LT.SocialControl.AlreadyGetMapProgress = false;
			LT.SocialControl.GetUserMapProgressData();
		}
		else if (operationResponse.ReturnCode == (int)ErrorCode.GuildProfileNotExist)
		{
			LT.Game.LatestError = ErrorCode.GuildProfileNotExist.ToString();
			LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, LT.Game.LatestError, 0, 0, "InformationScreen_");
			LT.GuildController.ChangeTab(GuildTabObjects.MainWindow);
			LT.GuildController.GuildMainWindowController.OpenAppropriateWindowForCurrentUser();
		}
		else
		{
			// Any unlisted return code shows a generic server error and raises the failure event.
			LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, Loc.InformationScreen_InternalServerError);
			LT.GuildController.FireGetUserGuildProfileCompleted(false, null);
		}
	}

	public void LeaveGuild()
	{
		PhotonGameClient.OperationResponseReceived += LeaveGuildResponse;
		// Reads GuildController.GuildProfile.GuildID, so a cached own profile must exist before
		// this is called.
		LT.GuildController.LeaveGuild(LT.GuildController.GuildProfile.GuildID);
	}

	private void LeaveGuildResponse(OperationCode operationCode, OperationResponse operationResponse, bool isSuccess)
	{
		if (operationCode != OperationCode.LeaveGuild) return;

		Debug.LogWarning("Leave Guild Response with error code : " + (ErrorCode)operationResponse.ReturnCode);
		PhotonGameClient.OperationResponseReceived -= LeaveGuildResponse;

		if (isSuccess)
		{
			// The left-guild message is shown through DoAfterFixedUpdate instead of straight away.
			LT.DoAfterFixedUpdate(() =>
			LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, Loc.Guild_Left));
			// The chat channel is left using UserData.GuildInfo.GuildID, which is read before
			// SetUserDataAndGuildProfile is called with null below.
			LT.ChatController.UnsubscribeFromChannel(LT.UserData.GuildInfo.GuildID);
			LT.ChatController.ClearGuildChatList();

			LT.GuildController.GuildActivitiesWindow.NewGuildActivityCount = 0;
			// Resets the activity count, hides the notification sprite of the tab at index 3 and
			// clears the activity list.
			LT.GuildController.GuildTabController.TabObjects[3].TabNotificationSprite.gameObject.SetActive(false);
			LT.GuildController.GuildActivitiesWindow.ClearAllData();

			LT.GuildController.SetUserDataAndGuildProfile(null, GuildRanks.member);

			// With no guild cached, the main tab, the tab buttons and the main window are rebuilt.
			// The approval list and its main-menu marker are cleared.
			LT.GuildController.ChangeTab(GuildTabObjects.MainWindow);
			LT.GuildController.ArrangeTabButtonsForCurrentUser();
			LT.GuildController.GuildMainWindowController.OpenAppropriateWindowForCurrentUser();
			LT.GuildController.WaitingForApprovalListListWindow.ClearAllData();
			LT.MainMenuController.GuildWaitingForApprovalExclamation.gameObject.SetActive(false);
		}
		else if (operationResponse.ReturnCode == (int)ErrorCode.CantLeaveGuildBecauseCreator)
		{
			// A creator cannot leave, so a warning is shown. Any other failure code shows nothing.
			LT.DoAfterFixedUpdate(() =>
			LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, Loc.Guild_SetModeratorWarning));

		}
	}

	#endregion

	#region GiftGuildFriends

	/// <summary>
	/// Checks the requirements of the send gift to user.
	/// </summary>
	private bool CheckSendGiftRequirements(ProfileSummary profileSummary)
	{
		// Only the presence of the user ID as a key blocks sending; the stored DateTime is not
		// compared here.
		if (LT.GuildController.GuildGiftFriendsLimitedUsers.ContainsKey(profileSummary.UserID))
		{
			LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, String.Format(Loc.Guild_SendGift_AlreadySent, LegendaryLibrary.Models.General.SocialData.GiftTypes.boss, profileSummary.UserName));
			return false;
		}
		return true;
	}

	public void SendGiftToUser(GuildMemberSummary guildMemberSummary)
	{
		// The target is stored before the check, so it is set even when the send is blocked.
		_currentGuildMemberSummaryToSendGift = guildMemberSummary;
		if (!CheckSendGiftRequirements(guildMemberSummary.ProfileSummary)) return;

		PhotonGameClient.OperationResponseReceived += SendGiftToGuildMemberResponse;
		LT.GuildController.SendGuildGift(guildMemberSummary.ProfileSummary.UserID);
	}

	private void SendGiftToGuildMemberResponse(OperationCode operationCode, OperationResponse operationResponse, bool isSuccess)
	{
		if (operationCode != OperationCode.GuildGift_SendGift) return;
		Debug.LogWarning("SendGiftToGuildMemberResponse with error code : " + (ErrorCode)operationResponse.ReturnCode);
		PhotonGameClient.OperationResponseReceived -= SendGiftToGuildMemberResponse;

		if (isSuccess)
		{
			LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, string.Format(Loc.Guild_User_SendGift_Success, Loc.Common_RewardBox, _currentGuildMemberSummaryToSendGift.ProfileSummary.UserName));
			// The server returns the guild's new gift level and points. They update the bar and
			// the cached own profile, and the member is blocked for one day from now.
			var guildLevel = (int)operationResponse.Parameters[(byte)ParameterCode.GuildLevel];
			var guildPoint = (int)operationResponse.Parameters[(byte)ParameterCode.GuildPoint];
			SetGuildLevelAndExperience(guildLevel, guildPoint);
			LT.GuildController.GuildProfile.GiftLevel = guildLevel;
			LT.GuildController.GuildProfile.GiftPoints = guildPoint;
			AddUserToLimitedUsers(LegendaryTeamUtils.LTDateTimeNow.AddDays(1));
		}
		else if (operationResponse.ReturnCode == (int)ErrorCode.GuildGift_SendGiftLimitationExpired)
		{
			LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, string.Format(Loc.Guild_SendGift_AlreadySent, Loc.Common_RewardBox, _currentGuildMemberSummaryToSendGift.ProfileSummary.UserName));
			// RemainingTime is in seconds, and the block runs one day minus that value ahead.
			// Example: 3600 gives 86400 - 3600 = 82800 seconds from now.
			var remainingTime = (int)operationResponse.Parameters[(byte)ParameterCode.RemainingTime];
			var seconds = TimeSpan.FromDays(1).TotalSeconds - remainingTime;
			AddUserToLimitedUsers(LegendaryTeamUtils.LTDateTimeNow.AddSeconds(seconds));
		}
		else
		{
			LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, Loc.InformationScreen_InternalServerError);
		}
	}

	private void AddUserToLimitedUsers(DateTime dt)
	{
		// A new user ID is added. An existing entry is replaced only if the new time is later, so
		// the later block time is kept.
		if (!LT.GuildController.GuildGiftFriendsLimitedUsers.ContainsKey(_currentGuildMemberSummaryToSendGift.ProfileSummary.UserID))
		{
			LT.GuildController.GuildGiftFriendsLimitedUsers.Add(_currentGuildMemberSummaryToSendGift.ProfileSummary.UserID, dt);
		}
		else
		{
			if (LT.GuildController.GuildGiftFriendsLimitedUsers[_currentGuildMemberSummaryToSendGift.ProfileSummary.UserID] < dt)
			{
				LT.GuildController.GuildGiftFriendsLimitedUsers[_currentGuildMemberSummaryToSendGift.ProfileSummary.UserID] = dt;
			}
		}
		// The stored value, not necessarily dt, is saved, so the persisted time matches the
		// dictionary.
		LT.GuildController.SaveLimitedUser(_currentGuildMemberSummaryToSendGift.ProfileSummary.UserID, LT.GuildController.GuildGiftFriendsLimitedUsers[_currentGuildMemberSummaryToSendGift.ProfileSummary.UserID]);
	}

	#endregion

	#region EditFlag

	/// <summary>
	/// On success the handler copies visuals from Window_EditFlag.GuildVisual, not from
	/// guildVisuals, so that window must still hold the edited visuals when the response arrives.
	/// </summary>
	public void ChangeGuildFeatures(byte[] guildVisuals)
	{
		PhotonGameClient.OperationResponseReceived += ChangeGuildFeaturesResponse;
		LT.GuildController.ChangeGuildFeatures(guildVisuals);
	}

	private void ChangeGuildFeaturesResponse(OperationCode operationCode, OperationResponse operationResponse, bool isSuccess)
	{
		if (operationCode != OperationCode.ChangeGuildFeatures) return;
		Debug.LogWarning("ChangeGuildFeatures Response with error code : " + (ErrorCode)operationResponse.ReturnCode);
		PhotonGameClient.OperationResponseReceived -= ChangeGuildFeaturesResponse;

		// On failure the cached visuals stay unchanged and no message is shown.
		if (isSuccess)
		{
			LT.GuildController.GuildProfile.Visuals = LT.GuildController.FlagCustomizationController.Window_EditFlag.GuildVisual;
			LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, Loc.Guild_GuildFeaturesUpdated);
		}
	}

	/// <summary>
	/// Updates only this panel's flag sprites; nothing is sent to the server.
	/// </summary>
	public void UpdateFeatureVisuals(GuildVisuals guildVisual)
	{
		LT.GuildController.PlaceFlagVisual(guildVisual, ref FlagSprite, ref FlagIconSprite, ref FlagBackgroundSprite);
	}

	#endregion

	public void LogOut()
	{
		// Clears the member list and the scroll view rows; cached profiles in GuildController are
		// left unchanged.
		_guildMemberSummaries.Clear();
		GuildProfileScrollView.ClearData();
	}
}
