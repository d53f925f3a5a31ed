/*
 * Runs the game client through scripted taps and engine steps to test guilds, guild chat, mail,
 * gifts, rankings, profiles, the activity feed, the arena and the global chat. Each test logs the
 * client in with Jobs.LogIn, whose callback prepares server-side records before the client
 * connects. The client is then driven through its windows and polled with EngineHost.RunUntil
 * until a condition holds or the step budget runs out. OtherPlayer and OtherChat act as further
 * players over their own connections to the game server and chat hub, so the client sees their
 * requests as coming from real peers. Assertions check both the client's controllers and the
 * ServerHost records they must agree with.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.GUI.Window;
using Assets.Scripts.Models;
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.Chat;
using LegendaryLibrary.Models.Documents.Guild;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Models.General.Activity;
using LegendaryLibrary.Photon.Operations;
using LegendaryServer;
using UnityEngine;
using Xunit;

/// <summary>Another player, logged in at the server side on a connection of their own to the game server.</summary>
sealed class OtherPlayer : IPhotonPeerListener
{
    /// <summary>
    /// The UDP connection this player owns. The constructor creates and connects it; afterwards it
    /// is only serviced inside Send, so nothing arrives between calls.
    /// </summary>
    readonly PhotonPeer _peer;
    /// <summary>
    /// The server-side record behind this player. Tests read it, and sometimes change it directly
    /// (rank, map progress, gold), without sending any operation.
    /// </summary>
    public readonly ServerUser User;
    /// <summary>
    /// Holds the latest reply delivered through OnOperationResponse during a Service call. It is
    /// never cleared, so after a send whose reply has not yet been dispatched it still holds the
    /// previous one.
    /// </summary>
    public OperationResponse Response;

    /// <summary>
    /// Creates a fresh standalone account under the given name at the server, then lets the main
    /// constructor connect and authenticate it.
    /// </summary>
    public OtherPlayer(string name) : this(ServerHost.Users.Create(name, PlatformTypes.StandAlone)) { }

    /// <summary>
    /// Wraps an existing server record. The secret is written to the record before the
    /// authentication request carries the same value, so the two match.
    /// </summary>
    public OtherPlayer(ServerUser user)
    {
        User = user;
        User.Secret = "secret";
        // Every player made here starts with exactly 1000 gold, whatever the record held before.
        User.Data.Gold = 1000;
        _peer = new PhotonPeer(this, ConnectionProtocol.Udp);
        // Connect only starts the handshake; the Service calls inside the following Send pump it
        // along with the request.
        _peer.Connect("localhost:5056", "GameServer1"); // the game server beside the master of the urladresses file
        // Authenticates by login id and profile secret. Until this succeeds, later operations on
        // this peer would not be tied to the user.
        Send(OperationCode.AuthenticationRequest, ParameterCode.LoginId, User.Id, ParameterCode.ProfileSecret, User.Secret);
    }

    /// <summary>
    /// Keys and values alternate in the arguments: (LoginId, id, ProfileSecret, secret) becomes two
    /// dictionary entries keyed by each code's byte value. An odd argument count throws when the
    /// loop reads i + 1.
    /// </summary>
    public OperationResponse Send(OperationCode code, params object[] keysAndValues)
    {
        var parameters = new Dictionary<byte, object>();
        for (var i = 0; i < keysAndValues.Length; i += 2) parameters[(byte)(ParameterCode)keysAndValues[i]] = keysAndValues[i + 1];
        // Servicing before sending dispatches anything already pending, such as the handshake.
        // Servicing after sending pushes the reliable request out and dispatches a reply if one
        // has come back.
        _peer.Service();
        _peer.OpCustom((byte)code, parameters, true);
        _peer.Service();
        // Returns whatever Response holds after the second Service. Callers that read ReturnCode
        // or Parameters rely on the local server answering within this call.
        return Response;
    }

    public void DebugReturn(DebugLevel level, string message) { }
    /// <summary>
    /// Only operation responses are kept. Status changes, events and debug output are dropped, so
    /// server pushes to this player are visible only through its server record.
    /// </summary>
    public void OnOperationResponse(OperationResponse operationResponse) { Response = operationResponse; }
    public void OnStatusChanged(StatusCode statusCode) { }
    public void OnEvent(EventData eventData) { }
}

/// <summary>A player's chat client beside the game's, on the chat hub.</summary>
sealed class OtherChat : IChatClientListener
{
    public readonly ChatClient Client;
    /// <summary>
    /// Every message this client has received on any subscribed channel, decoded, in arrival order.
    /// </summary>
    public readonly List<ChatMessage> Received = new List<ChatMessage>();

    /// <summary>
    /// Connects and subscribes in sequence. The first Service advances the connection so that
    /// Subscribe can be sent, and the second sends the subscription. The 0 asks the Photon chat
    /// client for no history messages.
    /// </summary>
    public OtherChat(string userId, string channel)
    {
        Client = new ChatClient(this);
        Client.Connect("chat", "1.0", new AuthenticationValues(userId));
        Client.Service();
        Client.Subscribe(new[] { channel }, 0);
        Client.Service();
    }

    public void DebugReturn(DebugLevel level, string message) { }
    public void OnDisconnected() { }
    public void OnConnected() { }
    public void OnChatStateChange(ChatState state) { }
    /// <summary>
    /// Each payload is cast to a byte array and read back as a ChatMessage. A payload of any other
    /// type throws InvalidCastException inside the chat client's dispatch.
    /// </summary>
    public void OnGetMessages(string channelName, string[] senders, object[] messages) { Received.AddRange(messages.Select(message => new ChatMessage(new LegendaryLibrary.ByteStream((byte[])message)))); }
    public void OnPrivateMessage(string sender, object message, string channelName) { }
    public void OnSubscribed(string[] channels, bool[] results) { }
    public void OnUnsubscribed(string[] channels) { }
    public void OnStatusUpdate(string user, int status, bool gotMessage, object message) { }
}

/// <summary>
/// Shares the "Engine" xUnit collection with OnlineTests, so these tests never run in parallel with
/// them against the one engine and its LegendaryTeam singleton.
/// </summary>
[Collection("Engine")]
public class SocialTests
{
    /// <summary>
    /// Looked up on every access rather than cached, so it always reaches the instance the engine
    /// currently holds.
    /// </summary>
    static LegendaryTeam LT { get { return LegendaryTeam.Instance; } }

    /// <summary>The user opens the guild window from the main menu and makes a guild by the create window, private by its toggle.</summary>
    static GuildController CreateGuild(string name)
    {
        // Starts from the main menu. The guild button must open the guild window before the create
        // window's open button is reachable.
        Jobs.Tap<Button_MainMenu_GuildButton>();
        Jobs.Tap<Button_Guild_CreateGuildWindowOpen>();
        var create = Jobs.Find<Window_Guild_CreateGuild>();
        create.GuildNameInput.value = name;
        create.GuildDescriptionInput.value = "We ride";
        // Tapping flips the toggle from its current state, so the guild comes out private only if
        // the create window opened with the toggle off.
        Jobs.Tap(create.TogglePrivateGuild);
        Jobs.Tap<Button_Guild_CreateGuild>();
        // Waits up to 600 steps for the server's answer to fill GuildProfile, which is null until
        // the user belongs to a guild.
        Assert.True(EngineHost.RunUntil(() => LT.GuildController.GuildProfile != null, 600));
        // Returns the controller, not the profile, so callers see later refreshes of GuildProfile.
        return LT.GuildController;
    }

    [Fact]
    public void GuildNameTooShortIsRefusedTheGuildMadePrivateHasItsFlagEditedAndJoinRequestsDeclinedOrApprovedThenItsDescriptionTypedAndMadePublic()
    {
        // Gives the leader 1000 gold so that a refused creation can be checked by her gold staying
        // the same.
        var alice = Jobs.LogIn("alice", user => user.Data.Gold = 1000);
        Jobs.Tap<Button_MainMenu_GuildButton>();
        Jobs.Tap<Button_Guild_CreateGuildWindowOpen>();
        var create = Jobs.Find<Window_Guild_CreateGuild>();
        // A two-character name shows the length warning while typed; the create tap that follows
        // must not reach the server.
        create.GuildNameInput.value = "Kn";
        Assert.True(create.GUildNameCharacterWarningLabel.gameObject.activeSelf);
        Jobs.Tap<Button_Guild_CreateGuild>();
        // No profile and unchanged gold together show the short name was refused before any guild
        // was made or paid for.
        Assert.Null(LT.GuildController.GuildProfile);
        Assert.Equal(1000, alice.Data.Gold);

        var guild = CreateGuild("Knights");
        var knights = ServerHost.Users.Guilds[guild.GuildProfile.GuildID];
        // The server record is private because CreateGuild taps the private toggle.
        Assert.True(knights.IsPrivate);
        // Gold is the flag colour a new guild gets here, since nothing in the creation sets a
        // colour.
        Assert.Equal(GuildColors.Gold, guild.GuildProfile.Visuals.GuildFlagColor);

        // The leader gives the flag another icon, from the guild profile's flag editor
        var icon = guild.GuildProfile.Visuals.GuildFlagIconType;
        // The editor is looked up before its window is opened, and its parent is searched for the
        // asset-type and arrow buttons.
        var editor = Jobs.Find<Window_EditFlag>();
        Jobs.Tap(guild.GuildMainWindowController.GuildProfileWindow.EditFlagButtonTransform.GetComponent<GuildFlags_FlagWindow_Open>());
        Assert.True(WindowController.Instance.IsWindowOpened(WindowIdentifiers.FlagCustomize));
        // Chooses the icon part of the banner, so the right arrow that follows steps through icons
        // rather than other assets.
        Jobs.Tap(editor.transform.parent.GetComponentsInChildren<GuildFlags_BannerAssetTypeButton>().First(button => button.BannerAssetType == BannerAssetTypes.FlagIcon));
        Jobs.Tap(editor.transform.parent.GetComponentsInChildren<Button_Guild_ChangeFlagItem>().First(button => button.ChangeDirection == ChangeDirection.Right));
        Jobs.Tap<GuildFlags_FlagWindow_Complete>();
        var edited = guild.GuildProfile.Visuals.GuildFlagIconType;
        Assert.NotEqual(icon, edited);
        // The sprite name is the lower-cased enum name plus "Icon"; for instance, a value named
        // Sword would give "swordIcon".
        Assert.Equal(edited.ToString().ToLower() + "Icon", editor.BannerIconSprite.spriteName);
        Assert.False(WindowController.Instance.IsWindowOpened(WindowIdentifiers.FlagCustomize));

        // The server's answer is told; its OK closes it. The settings open from the profile, and close unchanged
        Assert.True(WindowController.Instance.IsWindowOpened(WindowIdentifiers.InformationScreen));
        // Completing the edit leaves an information screen with the server's answer open; it has
        // to be closed before the settings button can be tapped.
        Confirm();
        Jobs.Tap(guild.GuildMainWindowController.GuildProfileWindow.EditSettingsButtonTransform.GetComponent<Button_GuildProfile_EditSettings>());
        Assert.True(WindowController.Instance.IsWindowOpened(WindowIdentifiers.Window_GuildProfile_EditSettings));
        // The settings window shows approval as required because the guild was made private.
        Assert.True(guild.GuildSettings.RequiresApprovalToggle.value);
        Assert.Equal("We ride", guild.GuildSettings.DescriptionLabel.text);
        // Saving with nothing changed still closes the settings window.
        Jobs.Tap<Button_Guild_EditPreferences>();
        Assert.False(WindowController.Instance.IsWindowOpened(WindowIdentifiers.Window_GuildProfile_EditSettings));

        // Another player finds the guild with that flag; his join and another's wait on its list
        var bob = new OtherPlayer("bob");
        // A second player fetches the profile over the server operation. The edited icon shows the
        // change was stored at the server, not only in the leader's client.
        var found = bob.Send(OperationCode.GetGuildProfile, ParameterCode.GuildID, guild.GuildProfile.GuildID);
        Assert.Equal(edited, new GuildProfile(new LegendaryLibrary.ByteStream((byte[])found.Parameters[(byte)ParameterCode.GuildData])).Visuals.GuildFlagIconType);
        // Joining a private guild only records a request. The first call returns
        // AlreadySendRequestInvitation and the repeat returns AlreadyRequestedInvitation; neither
        // makes him a member, as the next check shows.
        Assert.Equal((short)ErrorCode.AlreadySendRequestInvitation, bob.Send(OperationCode.JoinGuild, ParameterCode.GuildID, knights.GuildID).ReturnCode);
        Assert.Equal((short)ErrorCode.AlreadyRequestedInvitation, bob.Send(OperationCode.JoinGuild, ParameterCode.GuildID, knights.GuildID).ReturnCode);
        Assert.True(string.IsNullOrEmpty(bob.User.Data.GuildInfo.GuildID));
        var carol = new OtherPlayer("carol");
        // A second request, so the waiting list will hold exactly two rows.
        carol.Send(OperationCode.JoinGuild, ParameterCode.GuildID, knights.GuildID);

        // The leader's guild profile, fetched again after ten minutes, holds both requests; her
        // waiting list shows them: bob's declined, carol's approved
        Assert.True(EngineHost.RunUntil(() => guild.GuildProfile.GuildInvitationActivities.Count == 2, 30, 60f));
        // The fourth tab holds the waiting-for-approval list.
        Jobs.Tap(guild.GuildTabController.TabObjects[3]);
        var waiting = guild.WaitingForApprovalListListWindow.GuildWaitingForApprovalListScrollView;
        // Rows are pooled and inactive rows stay in Items, so only rows active in the hierarchy
        // are counted.
        Assert.True(EngineHost.RunUntil(() => waiting.Items != null && waiting.Items.Values.Count(row => row.gameObject.activeInHierarchy) == 2, 300));
        // Declining goes through the row's decline button; approving, below, taps the row itself
        // and confirms the question.
        Jobs.Tap(waiting.Items.Values.First(row => row.gameObject.activeInHierarchy && row.UserNameLabel.text == "bob").GetComponentInChildren<GuildWaitingForApproval_Decline_Button>());
        Assert.True(EngineHost.RunUntil(() => bob.User.Activities.Count == 1, 300));
        // The declined player's feed gets exactly one guild member activity, which names the guild
        // that turned him down.
        var declined = Assert.IsType<GuildMemberActivity>(bob.User.Activities.Single());
        Assert.Equal(GuildMemberActivityTypes.RequestInviteDeclinedByGuild, declined.GuildMemberActivityType);
        Assert.Equal("Knights", declined.ProfileSummary.GuildInfo.GuildName);
        // Closes the information screen left by the decline before the approval is tapped.
        Confirm();
        Jobs.Tap(waiting.Items.Values.First(row => row.gameObject.activeInHierarchy && row.UserNameLabel.text == "carol"));
        Confirm();
        Assert.True(EngineHost.RunUntil(() => carol.User.Data.GuildInfo.GuildName == "Knights", 300));
        // The decline must leave bob outside the guild, while the approval put carol in it.
        Assert.True(string.IsNullOrEmpty(bob.User.Data.GuildInfo.GuildID));
        // Both handled requests are gone from the guild's server record.
        Assert.Empty(knights.GuildInvitationActivities);
        // Carol, now a member, can fetch the profile. The description is still the one set at
        // creation, because the settings have not been saved with a new one yet.
        Assert.Equal("We ride", new GuildProfile(new LegendaryLibrary.ByteStream((byte[])carol.Send(OperationCode.GetGuildProfile, ParameterCode.GuildID, knights.GuildID).Parameters[(byte)ParameterCode.GuildData])).GuildDescription);

        // The leader types a description in the settings and lets everyone join: her guild window shows both
        var profile = guild.GuildMainWindowController.GuildProfileWindow;
        // Returns to the profile tab, where the settings button lives.
        Jobs.Tap(guild.GuildTabController.TabObjects[0]);
        Jobs.Tap(profile.EditSettingsButtonTransform.GetComponent<Button_GuildProfile_EditSettings>());
        // The description is typed into the UIInput on the label's object; the label itself only
        // displays it.
        guild.GuildSettings.DescriptionLabel.GetComponent<UIInput>().value = "Open to all";
        Jobs.Tap(guild.GuildSettings.EveryoneCanJoinToggle);
        Jobs.Tap<Button_Guild_EditPreferences>();
        // Waits for the profile window to show the new description and "No" for approval to join.
        // That is the client's view after the server accepts the change.
        Assert.True(EngineHost.RunUntil(() => profile.DescriptionLabel.text == "Open to all" && profile.ApprovalToJoinLabel.text == Loc.InfoScreen_No, 300));
        // The server record confirms the guild is now public.
        Assert.False(knights.IsPrivate);
    }

    /// <summary>Logs in a user who already leads a guild of the given name (made at the server side), with members as named.</summary>
    static ServerUser LogInAsGuildLeader(string name, string guildName, params string[] members)
    {
        // Runs inside the login callback, so the guild and its members exist at the server before
        // the client first loads its data.
        return Jobs.LogIn(name, leader =>
        {
            // A second connection for the leader's own record creates a public guild, which fills
            // the leader's GuildInfo.GuildID read just below.
            new OtherPlayer(leader).Send(OperationCode.CreateGuild, ParameterCode.GuildName, guildName, ParameterCode.IsPrivate, false);
            // Each named member gets a new account and joins at once, since the guild is public.
            // The OtherPlayer objects are not kept, so callers look members up by name.
            foreach (var member in members)
                new OtherPlayer(member).Send(OperationCode.JoinGuild, ParameterCode.GuildID, leader.Data.GuildInfo.GuildID);
        });
    }

    [Fact]
    public void GuildChatShowsTheChannelsHistoryAndTheSendersOwnMessage()
    {
        // Set inside the login callback and read by the assertions afterwards.
        GuildProfile guild = null;
        Jobs.LogIn("alice", user =>
        {
            var created = new OtherPlayer(user).Send(OperationCode.CreateGuild, ParameterCode.GuildName, "Knights", ParameterCode.IsPrivate, false);
            // CreateGuild answers with the serialized profile under RawData, whereas
            // GetGuildProfile elsewhere answers under GuildData.
            guild = new GuildProfile(new LegendaryLibrary.ByteStream((byte[])created.Parameters[(byte)ParameterCode.RawData]));
            var bob = new OtherPlayer("bob");
            bob.Send(OperationCode.JoinGuild, ParameterCode.GuildID, guild.GuildID);
            // The guild ID doubles as the chat channel name. The message is published before the
            // client logs in, so the client can only see it from what the channel already holds
            // when it subscribes.
            new OtherChat(bob.User.Id, guild.GuildID).Client.PublishMessage(guild.GuildID, new ChatMessage { ChannelName = guild.GuildID, UserName = "bob", UserId = bob.User.Id, MessageContent = "Welcome" }.Serialize());
        });
        var slide = OpenLeftSlideBox();
        // Up to 300 steps for the client's guild chat list to hold bob's earlier message.
        Assert.True(EngineHost.RunUntil(() => LT.ChatController.ReturnGuildChatList().Any(m => m.MessageContent == "Welcome" && m.UserName == "bob"), 300));

        // A member's box shows the guild chat's tab
        Jobs.Tap(slide.LeftSlideWindowTabController.TabObjects[1]);
        Jobs.Tap(slide.LeftSlideWindowTabController.TabObjects[0]);
        var chat = LT.GuildController.GuildChatWindow;
        Assert.True(chat.gameObject.activeInHierarchy);
        chat.GuildChatInputField.value = "Hello guild";
        Jobs.Tap<Button_GuildChat_Send_Message>();
        // Rows are pooled, so the check looks for any row carrying the sent text rather than at a
        // fixed index.
        Assert.True(EngineHost.RunUntil(() => LT.ChatController.GuildChatScrollView.Items != null && LT.ChatController.GuildChatScrollView.Items.Values.Any(row => row.ChatMessage != null && row.ChatMessage.MessageContent == "Hello guild"), 300));
        // Expects alice's message, the latest one sent, at the front of the guild chat list, ahead
        // of bob's earlier one.
        Assert.Equal("alice", LT.ChatController.ReturnGuildChatList().First().UserName);
    }

    [Fact]
    public void PlayerFindsAGuildJoinsItSeesItMadePrivateLeavesAndIsInvitedBack()
    {
        // Both are assigned inside the login callback and used after it.
        OtherPlayer bob = null;
        GuildProfile owls = null;
        Jobs.LogIn("alice", user =>
        {
            bob = new OtherPlayer("bob");
            // Bob owns a public guild, so alice's later join needs no approval.
            owls = new GuildProfile(new LegendaryLibrary.ByteStream((byte[])bob.Send(OperationCode.CreateGuild, ParameterCode.GuildName, "Owls", ParameterCode.IsPrivate, false).Parameters[(byte)ParameterCode.RawData]));
        });
        Jobs.Tap<Button_MainMenu_GuildButton>();
        var list = LT.GuildController.GuildListWindowController.GuildListWindow;
        // The search goes by the guild's exact name.
        list.GuildNameInput.value = "Owls";
        Jobs.Tap<Button_Guild_GuildList_Search>();
        Assert.True(EngineHost.RunUntil(() => list.GuildListScrollView.Items != null && list.GuildListScrollView.Items.Values.Any(row => row.gameObject.activeInHierarchy), 300));
        Jobs.Tap(list.GuildListScrollView.Items.Values.First(row => row.gameObject.activeInHierarchy));
        // Tapping a result loads that guild's profile into OtherGuildProfile, separate from the
        // user's own GuildProfile.
        Assert.True(EngineHost.RunUntil(() => LT.GuildController.OtherGuildProfile != null, 300));

        Jobs.Tap<Button_GuildProfile_JoinGuild>();
        Assert.True(EngineHost.RunUntil(() => LT.GuildController.GuildProfile != null, 300));
        // The server record, not only the client, holds the membership.
        Assert.Equal(owls.GuildID, ServerHost.Users.FindByName("alice").Data.GuildInfo.GuildID);
        // The owner's feed tells of the join
        var joined = Assert.IsType<GuildMemberActivity>(bob.User.Activities.Single());
        Assert.Equal(GuildMemberActivityTypes.Join, joined.GuildMemberActivityType);
        Assert.Equal("alice", joined.ProfileSummary.UserName);

        // The owner's settings, a description and the guild made private, show in her guild window
        bob.Send(OperationCode.GuildPreferencesChanged, (ParameterCode)112, "Night flyers", (ParameterCode)101, 1);
        Assert.True(ServerHost.Users.Guilds[owls.GuildID].IsPrivate);
        var profile = LT.GuildController.GuildMainWindowController.GuildProfileWindow;
        // "Yes" for approval to join is how the profile window shows a private guild.
        Assert.True(EngineHost.RunUntil(() => profile.DescriptionLabel.text == "Night flyers" && profile.ApprovalToJoinLabel.text == Loc.InfoScreen_Yes, 300));

        Jobs.Tap<Button_GuildProfile_LeaveGuild>();
        // Leaving clears the client's own GuildProfile back to null.
        Assert.True(EngineHost.RunUntil(() => LT.GuildController.GuildProfile == null, 300));
        Assert.True(string.IsNullOrEmpty(ServerHost.Users.FindByName("alice").Data.GuildInfo.GuildID));

        // The owner invites her to the private guild: the invitation in her feed, tapped and taken,
        // lets her in
        Assert.Equal(0, bob.Send(OperationCode.InviteToGuild, ParameterCode.TargetUserID, ServerHost.Users.FindByName("alice").Id).ReturnCode);
        // Inviting the same user again is refused with GuildAlreadyRequestedInvite, so an
        // invitation is not duplicated.
        Assert.Equal((short)ErrorCode.GuildAlreadyRequestedInvite, bob.Send(OperationCode.InviteToGuild, ParameterCode.TargetUserID, ServerHost.Users.FindByName("alice").Id).ReturnCode);
        var slide = OpenLeftSlideBox();
        // The fifth tab of the left slide box is the activity feed.
        Jobs.Tap(slide.LeftSlideWindowTabController.TabObjects[4]);
        var activities = LT.CommonUIController.PlayerController.ActivityTabController.ActivityScrollView;
        // The invitation is the feed row whose item is a GuildMemberActivity; other kinds of row
        // are skipped.
        Assert.True(EngineHost.RunUntil(() => activities.Items != null && activities.Items.Values.Any(row => row.gameObject.activeInHierarchy && row.ActivityFeedItem is GuildMemberActivity), 300));
        Jobs.Tap(activities.Items.Values.First(row => row.gameObject.activeInHierarchy && row.ActivityFeedItem is GuildMemberActivity));
        // Tapping the invitation asks a question, and confirming it accepts the invitation.
        Confirm();
        Assert.True(EngineHost.RunUntil(() => LT.GuildController.GuildProfile != null, 300));
        Assert.Equal(owls.GuildID, ServerHost.Users.FindByName("alice").Data.GuildInfo.GuildID);
        // Accepting removes the invitation from the guild's pending list at the server.
        Assert.Empty(ServerHost.Users.Guilds[owls.GuildID].GuildInvitationActivities);
    }

    /// <summary>Opens the main menu's left slide box (guild chat, mail, gifts, activities) and waits for its window.</summary>
    static MainMenu_LeftSlideBoxController OpenLeftSlideBox()
    {
        // The open button is found by type; the box's controller is read from the singleton
        // afterwards.
        Jobs.Tap<Assets.Scripts.GUI.MainMenu.MainMenu_LeftSlideBox.Button_MainMenu_LeftSlideBoxOpen>();
        var slide = LT.MainMenuLeftSlideBoxController;
        Assert.True(EngineHost.RunUntil(() => slide.WindowObject.gameObject.activeInHierarchy, 300));
        // Ten more steps after the window is active let it settle before callers tap its tabs.
        EngineHost.Run(10);
        // Called again whenever a test needs the box reopened, as the gift loop does on each
        // claim.
        return slide;
    }

    /// <summary>Taps the left answer (OK) of the information screen's question.</summary>
    static void Confirm()
    {
        // The left button answers OK. The cancelled-demotion test taps the right button of the
        // same screen to refuse instead.
        Jobs.Tap(Jobs.Find<InformationScreenController>().ButtonLeft.GetComponent<Button_InformationScreen_Respond>());
    }

    [Fact]
    public void LeaderMakesAMemberModeratorThenKicksHim()
    {
        LogInAsGuildLeader("alice", "Knights", "bob");
        var bob = ServerHost.Users.FindByName("bob");
        Jobs.Tap<Button_MainMenu_GuildButton>();
        var players = LT.GuildController.GuildPlayerListWindow;
        // The fifth guild tab is the player list.
        Jobs.Tap(LT.GuildController.GuildTabController.TabObjects[4]);
        Assert.True(EngineHost.RunUntil(() => players.GuildPlayerListScrollView.Items != null && players.GuildPlayerListScrollView.Items.Values.Any(row => row.gameObject.activeInHierarchy), 300));
        // The first active row is expected to be the only member other than the leader.
        var row = players.GuildPlayerListScrollView.Items.Values.First(item => item.gameObject.activeInHierarchy);
        Assert.Equal("bob", row.LabelUserName.text);

        // The same button both promotes and demotes. On a regular member it asks to promote, and
        // the confirmation carries it out.
        Jobs.Tap(row.ChangePlayerGuildRankButtonTransform.GetComponent<Button_GuildProfile_SetAsModerator>());
        Confirm();
        Assert.True(EngineHost.RunUntil(() => bob.Data.GuildInfo.GuildRank == GuildRanks.Moderator, 300));
        // The row's own summary is updated as well, not only the server record.
        Assert.Equal(GuildRanks.Moderator, row.GuildMemberSummary.ProfileSummary.GuildInfo.GuildRank);
        // The row shows him as moderator, with the demote icon
        Assert.True(row.UserRoleSprite.gameObject.activeSelf);
        Assert.Equal("guildModerator", row.UserRoleSprite.spriteName);
        // A moderator's row shows the peon icon, the action that would demote him, and hides the
        // moderator icon.
        Assert.True(row.ChangePlayerUserRankPeonIcon.gameObject.activeSelf);
        Assert.False(row.ChangePlayerUserRankModeratorIcon.gameObject.activeSelf);

        // Kicked, he leaves the player list and the guild profile's members at once
        Jobs.Tap(row.KickButtonTransform.GetComponent<Button_GuildProfile_KickFromGuild>());
        Confirm();
        Assert.True(EngineHost.RunUntil(() => string.IsNullOrEmpty(bob.Data.GuildInfo.GuildID), 300));
        // The row must disappear from the player list within 100 steps of the server clearing the
        // membership.
        Assert.True(EngineHost.RunUntil(() => !players.GuildPlayerListScrollView.Items.Values.Any(item => item.gameObject.activeInHierarchy && item.LabelUserName.text == "bob"), 100));
        Jobs.Tap(LT.GuildController.GuildTabController.TabObjects[0]);
        // The profile tab's member list is a different scroll view, checked separately so both
        // lists are known to drop the kicked player.
        var members = LT.GuildController.GuildMainWindowController.GuildProfileWindow.GuildProfileScrollView;
        Assert.True(EngineHost.RunUntil(() => members.Items != null && members.Items.Values.Any(item => item.gameObject.activeInHierarchy), 100));
        Assert.DoesNotContain(members.Items.Values, item => item.gameObject.activeInHierarchy && item.LabelUserName.text == "bob");
        // Her own aid, tapped, shows in its tooltip, which closes by itself
        var aid = members.Items.Values.First(item => item.gameObject.activeInHierarchy).GetComponentInChildren<Button_GuildProfile_AidTooltipButton>();
        Jobs.Tap(aid);
        Assert.True(aid.AidTooltip.gameObject.activeInHierarchy);
        // No gifts have been given yet, so the tooltip reads zero.
        Assert.Equal("Aid given: 0", aid.AidAmountLabel.text);
        // The tooltip hides by itself within 300 steps, with no tap.
        Assert.True(EngineHost.RunUntil(() => !aid.AidTooltip.gameObject.activeInHierarchy, 300));

        // The guild's activities tab lists his join and his kick
        Jobs.Tap(LT.GuildController.GuildTabController.TabObjects[5]);
        var activities = LT.GuildController.GuildActivitiesWindow.GuildActivitiesScrollView;
        Assert.True(EngineHost.RunUntil(() => activities.Items != null && activities.Items.Values.Count(item => item.gameObject.activeInHierarchy) == 2, 300));
        // Both sides are sorted so the check does not depend on the order the feed shows the two
        // entries in.
        Assert.Equal(new[] { GuildMemberActivityTypes.Kicked, GuildMemberActivityTypes.Join }.OrderBy(type => type),
            activities.Items.Values.Where(item => item.gameObject.activeInHierarchy).Select(item => item.GuildMemberActivity.GuildMemberActivityType).OrderBy(type => type));
    }

    // A moderator's demotion asked and cancelled leaves his row as it is when another member is then promoted.
    [Fact]
    public void CancelledDemotionLeavesTheModeratorsRowWhenAnotherIsPromoted()
    {
        // Two members, so one can be promoted after the other's demotion is cancelled.
        LogInAsGuildLeader("alice", "Knights", "bob", "carol");
        var carol = ServerHost.Users.FindByName("carol");
        Jobs.Tap<Button_MainMenu_GuildButton>();
        var players = LT.GuildController.GuildPlayerListWindow;
        Jobs.Tap(LT.GuildController.GuildTabController.TabObjects[4]);
        Assert.True(EngineHost.RunUntil(() => players.GuildPlayerListScrollView.Items != null && players.GuildPlayerListScrollView.Items.Values.Count(row => row.gameObject.activeInHierarchy) == 2, 300));
        // Looks a row up by its label on each call, so it always finds the row currently showing
        // that name.
        System.Func<string, GuildProfilePlayerScrollViewItem> row = name => players.GuildPlayerListScrollView.Items.Values.First(item => item.gameObject.activeInHierarchy && item.LabelUserName.text == name);
        // Here bob is bob's row in the player list, not his server record.
        var bob = row("bob");
        Jobs.Tap(bob.ChangePlayerGuildRankButtonTransform.GetComponent<Button_GuildProfile_SetAsModerator>());
        Confirm();
        Assert.True(EngineHost.RunUntil(() => bob.GuildMemberSummary.ProfileSummary.GuildInfo.GuildRank == GuildRanks.Moderator, 300));
        // Tapping the same button on a moderator asks to demote him; the right button refuses.
        Jobs.Tap(bob.ChangePlayerGuildRankButtonTransform.GetComponent<Button_GuildProfile_SetAsModerator>());
        Jobs.Tap(Jobs.Find<InformationScreenController>().ButtonRight.GetComponent<Button_InformationScreen_Respond>());
        // A different member's promotion redraws the list, which is where bob's row could be
        // reset.
        Jobs.Tap(row("carol").ChangePlayerGuildRankButtonTransform.GetComponent<Button_GuildProfile_SetAsModerator>());
        Confirm();
        Assert.True(EngineHost.RunUntil(() => carol.Data.GuildInfo.GuildRank == GuildRanks.Moderator, 300));
        // Ten steps let the list finish redrawing before bob's row is checked.
        EngineHost.Run(10);
        // Bob's row still shows the moderator sprite and the demote action, so the cancelled
        // question changed nothing.
        Assert.True(bob.UserRoleSprite.gameObject.activeSelf && bob.ChangePlayerUserRankPeonIcon.gameObject.activeSelf);
    }

    [Fact]
    public void GuildMembersSendGiftsOnceADayAndTheReceiverClaimsOne()
    {
        var alice = LogInAsGuildLeader("alice", "Knights", "bob", "carol");
        // Wraps bob's existing record, so his sends come from a real connection of his own.
        var bob = new OtherPlayer(ServerHost.Users.FindByName("bob"));
        // The server's energy gift constant; every expected amount below is derived from it.
        var gift = ServerHost.Users.Data.Settings.GameServerConstants.EnergyGiftReward;
        Jobs.Tap<Button_MainMenu_GuildButton>();
        var members = LT.GuildController.GuildMainWindowController.GuildProfileWindow.GuildProfileScrollView;
        Assert.True(EngineHost.RunUntil(() => members.Items != null && members.Items.Values.Any(row => row.gameObject.activeInHierarchy && row.LabelUserName.text == "bob"), 300));
        var bobsRow = members.Items.Values.First(row => row.gameObject.activeInHierarchy && row.LabelUserName.text == "bob");
        // The support button on bob's row sends him a guild gift from the client.
        Jobs.Tap(bobsRow.SupportButtonTransform.GetComponent<Button_GuildProfile_SendGiftToUser>());
        // One gift record at the server shows the send went through.
        Assert.True(EngineHost.RunUntil(() => bob.User.Gifts.Count == 1, 300));
        // The answer's guild level and points reach the guild profile; the receiver's feed tells of the gift
        Assert.True(EngineHost.RunUntil(() => LT.GuildController.GuildProfile.GiftPoints == gift, 300));
        // One gift puts the guild at level 1, with GiftPoints equal to one gift.
        Assert.Equal(1, LT.GuildController.GuildProfile.GiftLevel);
        // The gift and the feed activity that announces it share a RewardID.
        Assert.Equal(bob.User.Gifts[0].RewardID, bob.User.Activities.OfType<GuildGiftActivity>().Single().Reward.RewardID);

        // Bob gives back, once a day
        Assert.Equal(0, bob.Send(OperationCode.SendGuildGift, ParameterCode.UserID, alice.Id).ReturnCode);
        // The reply's guild points count both gifts: alice's and bob's. If the gift were 5, the
        // points would go from 5 to 10.
        Assert.Equal(2 * gift, (int)bob.Response.Parameters[(byte)ParameterCode.GuildPoint]);
        // A second send by the same player to the same receiver is refused with
        // GuildGift_SendGiftLimitationExpired.
        Assert.Equal((short)ErrorCode.GuildGift_SendGiftLimitationExpired, bob.Send(OperationCode.SendGuildGift, ParameterCode.UserID, alice.Id).ReturnCode);
        // The refusal carries a RemainingTime, which must fall between 0 and 60.
        Assert.InRange((int)bob.Response.Parameters[(byte)ParameterCode.RemainingTime], 0, 60);
        // A different sender is not blocked, so the limit applies to each sender and not to the
        // receiver.
        Assert.Equal(0, new OtherPlayer(ServerHost.Users.FindByName("carol")).Send(OperationCode.SendGuildGift, ParameterCode.UserID, alice.Id).ReturnCode);

        // The gifts wait in alice's claim list; she claims one, then, the box opened again, the other
        var claims = LT.CommonUIController.GiftController.UserRewardClaimGiftScrollView;
        // Alice holds two unclaimed gifts, from bob and from carol. Each pass reopens the box and
        // claims the first active row, so the second pass finds the gift left over from the first.
        for (var claimed = 1; claimed <= 2; claimed++)
        {
            // The fourth tab of the left slide box holds the claim list.
            Jobs.Tap(OpenLeftSlideBox().LeftSlideWindowTabController.TabObjects[3]);
            Assert.True(EngineHost.RunUntil(() => claims.Items != null && claims.Items.Values.Any(row => row.gameObject.activeInHierarchy), 300));
            // Energy is read before the claim. The claim alone must not change it; only opening
            // the reward box does.
            var energy = alice.Data.Energy;
            var claim = claims.Items.Values.First(row => row.gameObject.activeInHierarchy);
            Assert.Equal("Sent you a reward box. Claim it!", claim.ExplanationLabel.text);
            Assert.Equal("chest", claim.GiftSprite.spriteName);
            Jobs.Tap(claim);
            // The count of claimed gifts at the server must equal the pass number: 1, then 2.
            Assert.True(EngineHost.RunUntil(() => alice.Gifts.Count(received => received.IsClaimed) == claimed, 300));

            // Each gift comes as a reward box: the common reward screen opens on its chest, whose box's claim brings the energy
            // (OpenSpecialRewardBox's answer), once, on both sides.
            Assert.True(EngineHost.RunUntil(() => WindowController.Instance.IsWindowOpened(WindowIdentifiers.CommonRewardScreen), 300));
            var screen = LT.CommonUIController.RewardBoxScreen;
            Assert.True(EngineHost.RunUntil(() => screen.ChestScreenTransform.gameObject.activeInHierarchy, 100));
            Assert.Equal(LegendaryLibrary.Models.General.SocialData.GiftTypes.Energy, screen.SpecialRewardBox.SpecialRewards.Single().GiftType);
            Assert.Equal(gift, screen.SpecialRewardBox.SpecialRewards.Single().Amount);
            // Energy is still unchanged while the chest is only shown.
            Assert.Equal(energy, alice.Data.Energy);
            EngineHost.Run(200); // the chest's bounce
            // A simulated touch begins and ends across two single steps, which registers as one
            // tap on the chest.
            foreach (var touch in new[] { TouchPhase.Began, TouchPhase.Ended }) // a tap blows the chest open
            {
                Input.SetTouches(new Touch { phase = touch, position = Vector2.one });
                EngineHost.Step();
            }
            // Clears the simulated touches so no touch stays pressed during the steps that follow.
            Input.SetTouches();
            Assert.True(EngineHost.RunUntil(() => screen.RewardBoxScreenTransform.gameObject.activeInHierarchy, 300));
            // A single gift opens into a single active reward box.
            Assert.Equal(1, screen.RewardBoxList.Count(box => box.gameObject.activeInHierarchy));
            Jobs.Tap(screen.RewardBoxList[0]);
            Assert.True(EngineHost.RunUntil(() => screen.IsBoxOpenAnimationComplete, 300));
            Jobs.Tap<Button_RewardBox_Next>();
            // Energy rises by exactly one gift at the server after the Next button.
            Assert.True(EngineHost.RunUntil(() => alice.Data.Energy == energy + gift, 300));
            Assert.True(EngineHost.RunUntil(() => !LT.CommonUIController.IsAnimationWorking, 300));
            // Once the client's animations end, its user data matches the server's energy.
            Assert.Equal(alice.Data.Energy, LT.UserData.Energy);
        }
    }

    [Fact]
    public void MailIsComposedThenReadReportedAndRemoved()
    {
        var alice = Jobs.LogIn("alice");
        var bob = new OtherPlayer("bob");
        var inbox = LT.CommonUIController.InboxController;
        var compose = inbox.ComposeMessageController;
        var slide = OpenLeftSlideBox();
        Jobs.Tap(slide.LeftSlideWindowTabController.TabObjects[1]);
        // Opens a blank compose window inside the mail tab.
        Jobs.Tap<ComposeMessage_ButtonCompose>();
        compose.RecipientUserName.GetComponent<UIInput>().value = "bob";
        Jobs.Tap<ComposeMessage_ButtonCheckUser>();
        // The check button hides once the server has confirmed the recipient; sending before that
        // would have no checked recipient.
        Assert.True(EngineHost.RunUntil(() => !compose.ButtonCheck.gameObject.activeSelf, 300));
        compose.MessageSubject.GetComponent<UIInput>().value = "Hi";
        compose.MessageBody.GetComponent<UIInput>().value = "Join us";
        Jobs.Tap<InboxController_SendMessage>();
        Assert.True(EngineHost.RunUntil(() => bob.User.Mails.Count == 1, 300));
        Assert.Equal("Join us", bob.User.Mails[0].Body);
        // A new mail whose subject is typed before the recipient is checked keeps that subject.
        Jobs.Tap<ComposeMessage_ButtonCompose>();
        compose.RecipientUserName.GetComponent<UIInput>().value = "bob";
        compose.MessageSubject.GetComponent<UIInput>().value = "Raid";
        Jobs.Tap<ComposeMessage_ButtonCheckUser>();
        Assert.True(EngineHost.RunUntil(() => !compose.ButtonCheck.gameObject.activeSelf, 300));
        compose.MessageBody.GetComponent<UIInput>().value = "Tonight";
        Jobs.Tap<InboxController_SendMessage>();
        Assert.True(EngineHost.RunUntil(() => bob.User.Mails.Count == 2, 300));
        // The second mail keeps the subject typed before the check, so the check did not clear it.
        Assert.Equal("Raid", bob.User.Mails[1].Subject);

        // Bob sends a mail straight to alice over the server operation, so it reaches her inbox
        // without her client's compose window.
        bob.Send(OperationCode.ComposeMail, ParameterCode.UserMailContent, new LegendaryLibrary.Models.General.MailboxData.UserMailContent { RecipientID = alice.Id, RecipientName = "alice", Subject = "Spam", Body = "Buy gold" }.Serialize());
        var rows = inbox.InboxMessageScrollView;
        Assert.True(EngineHost.RunUntil(() => rows.Items != null && rows.Items.Values.Any(row => row.gameObject.activeInHierarchy), 300));
        var message = rows.Items.Values.First(row => row.gameObject.activeInHierarchy);
        // Reading opens the enlarged message slot, whose label shows the body.
        Jobs.Tap(message.GetComponentInChildren<InboxMessage_ReadMessage>());
        Assert.True(EngineHost.RunUntil(() => inbox.BiggerMessageSlot.LabelMessage.text == "Buy gold", 300));

        Jobs.Tap<InboxMessage_ReportSender>();
        Confirm();
        // The report, once confirmed, is stored at the server against bob's user id.
        Assert.True(EngineHost.RunUntil(() => ServerHost.Game.Complaints.Any(c => c.ReportedUserID == bob.User.Id), 300));

        // The enlarged slot is closed first, so the remove button on the row can be tapped.
        Jobs.Tap<Button_Inbox_CloseBiggerMessageSlot>();
        Jobs.Tap(message.GetComponentInChildren<InboxMessage_RemoveMessage>());
        Assert.True(EngineHost.RunUntil(() => alice.Mails.Count == 0, 300));
        // Removal empties both the server's mailbox and the client's list of summaries.
        Assert.Empty(inbox.MailSummaries);
    }

    // The main menu's ranking button opens the rankings, filled at the first open (alice has no guild), rank 1 first; a row
    // opens the player's profile; the window stays open through its half-hourly refreshes.
    [Fact]
    public void RankingsOpenByTheMainMenusButtonWithRankOneFirstAndStayOpenThroughSeveralRefreshes()
    {
        Jobs.LogIn("alice", user =>
        {
            // Set during login, so the first fill of the rankings already holds these ranks.
            new OtherPlayer("bob").User.Data.PvpData.Rank = 7;
            new OtherPlayer("carol").User.Data.PvpData.Rank = 1;
        });
        Jobs.Tap<Button_Mainmenu_Ranking>();
        var ranking = LT.RankingController;
        Assert.True(WindowController.Instance.IsWindowOpened(WindowIdentifiers.Ranking));
        // Waits for exactly three visible rows: alice, bob and carol.
        Assert.True(EngineHost.RunUntil(() => ranking.RankingPvPList.Count(row => row.gameObject.activeInHierarchy) == 3, 300));
        // Carol is rank 1 and bob rank 7, so alice's standing comes third.
        Assert.Equal(3, ranking.CurrentPVPStanding);
        Assert.Equal(new[] { "carol", "bob", "alice" }, ranking.RankingPvPList.Select(row => row.UserNameLabel.text));
        // The second row is bob's, showing his rank.
        Assert.Equal("7", ranking.RankingPvPList[1].UserRankLabel.text);

        // The window refreshes every half hour on the live server; a second a frame
        var fixedStep = Time.fixedDeltaTime;
        // With a fixed step of one second, each engine step advances the game clock by a whole
        // second.
        Time.fixedDeltaTime = 1f;
        ServerHost.Users.FindByName("bob").Data.PvpData.Rank = 9;
        // Each run of 1805 one-second steps passes the 1800 s half-hour refresh by five seconds.
        // Bob's rank is changed before each run, so each refresh has new data to fetch.
        EngineHost.Run(1800 + 5, 1f);
        ServerHost.Users.FindByName("bob").Data.PvpData.Rank = 2;
        EngineHost.Run(1800 + 5, 1f);
        // The step is restored before the assertions, so a failure below cannot leave later tests
        // on one-second steps.
        Time.fixedDeltaTime = fixedStep;
        Assert.True(WindowController.Instance.IsWindowOpened(WindowIdentifiers.Ranking) && ranking.RankingTabController.gameObject.activeInHierarchy);
        Jobs.Tap(ranking.RankingTabController.TabObjects[1]);
        // Switching tabs away and back redraws the list from the data fetched at the last refresh.
        Jobs.Tap(ranking.RankingTabController.TabObjects[0]);
        // Shows bob's final rank, 2, so the latest refresh was applied.
        Assert.Equal("2", ranking.RankingPvPList[1].UserRankLabel.text);

        Jobs.Tap(ranking.RankingPvPList[1]);
        Assert.True(EngineHost.RunUntil(() => WindowController.Instance.IsWindowOpened(WindowIdentifiers.OthersProfile_FixedPoint), 300));
        Assert.Equal("bob", LT.OthersProfile.OtherProfileData.Name);
    }

    [Fact]
    public void OtherPlayersProfileShowsTheirHeroesAndIsBlocked()
    {
        var alice = LogInAsGuildLeader("alice", "Knights", "bob");
        var bob = ServerHost.Users.FindByName("bob");
        // Picks the first server character the client also has a scene character for, so the hero
        // can be shown.
        var character = ServerHost.Users.Data.Settings.Characters.Values.First(c => LT.Characters.ContainsKey(c.CharacterId));
        // Base stats are used when present, and an empty Stat otherwise, so the hero never carries
        // null stats.
        bob.Heroes.Add(character.CharacterId, new LegendaryLibrary.Models.Documents.User.Hero(character, character.Name) { IsOnParty = true, Level = 3, CharacterStats = character.BaseCharacterStats ?? new Stat() });
        Jobs.Tap<Button_MainMenu_GuildButton>();
        var members = LT.GuildController.GuildMainWindowController.GuildProfileWindow.GuildProfileScrollView;
        Assert.True(EngineHost.RunUntil(() => members.Items != null && members.Items.Values.Any(row => row.gameObject.activeInHierarchy && row.LabelUserName.text == "bob"), 300));
        Jobs.Tap(members.Items.Values.First(row => row.gameObject.activeInHierarchy && row.LabelUserName.text == "bob"));
        Assert.True(EngineHost.RunUntil(() => WindowController.Instance.IsWindowOpened(WindowIdentifiers.OthersProfile_FixedPoint), 300));
        var profile = LT.OthersProfile;
        Assert.Equal("bob", profile.OtherProfileData.Name);
        // Bob's party holds exactly this hero, with its id and level coming from the server
        // record.
        var hero = Assert.Single(profile.HeroesOnOpponentParty);
        Assert.Equal(character.CharacterId, hero.CharacterId);
        Assert.Equal(3, hero.Level);

        Jobs.Tap<Button_OthersProfile_Block>();
        // The block reaches the client's own user data, and the next check confirms the server
        // record as well.
        Assert.True(EngineHost.RunUntil(() => LT.UserData.BlockList.Contains(bob.Id), 300));
        Assert.Contains(bob.Id, alice.Data.BlockList);
        // After blocking, the button's label offers to unblock.
        Assert.Equal(Loc.Unblock_User, profile.BlockButtonLabel.text);
    }

    [Fact]
    public void MailsSenderIsFoundByTheirProfileInvitedToTheGuildWrittenToAndAttacked()
    {
        // Creates a guild with no members, so bob can be invited into it.
        var alice = LogInAsGuildLeader("alice", "Knights");
        var bob = new OtherPlayer("bob");
        var slide = OpenLeftSlideBox();
        // The second tab of the left slide box is the mail inbox.
        Jobs.Tap(slide.LeftSlideWindowTabController.TabObjects[1]);
        bob.Send(OperationCode.ComposeMail, ParameterCode.UserMailContent, new LegendaryLibrary.Models.General.MailboxData.UserMailContent { RecipientID = alice.Id, RecipientName = "alice", Subject = "Duel?", Body = "Come" }.Serialize());
        var rows = LT.CommonUIController.InboxController.InboxMessageScrollView;
        Assert.True(EngineHost.RunUntil(() => rows.Items != null && rows.Items.Values.Any(row => row.gameObject.activeInHierarchy), 300));
        // The row's profile button opens the sender's profile; the wait also covers that profile's
        // data arriving.
        Jobs.Tap(rows.Items.Values.First(row => row.gameObject.activeInHierarchy).ProfileButton.GetComponent<Button_InboxMessage_Profile>());
        Assert.True(EngineHost.RunUntil(() => WindowController.Instance.IsWindowOpened(WindowIdentifiers.OthersProfile) && LT.OthersProfile.OtherProfileData != null, 300));
        Assert.Equal("bob", LT.OthersProfile.OtherProfileData.Name);

        // Invited to her guild, he finds the invitation in his feed
        Jobs.Tap(LT.OthersProfile.InviteToGuildButtonTransform.GetComponent<Button_Guild_InviteToGuild>());
        Assert.True(EngineHost.RunUntil(() => bob.User.Activities.Count == 1, 300));
        var invite = Assert.IsType<GuildMemberActivity>(bob.User.Activities.Single());
        Assert.Equal(GuildMemberActivityTypes.Invite, invite.GuildMemberActivityType);
        // The invitation names alice's guild by ID and alice as the inviter.
        Assert.Equal(alice.Data.GuildInfo.GuildID, invite.GuildID);
        Assert.Equal("alice", invite.ProfileSummary.UserName);
        // The invite leaves an information screen open, which has to be closed before the
        // profile's other buttons are tapped.
        Assert.True(WindowController.Instance.IsWindowOpened(WindowIdentifiers.InformationScreen));
        Confirm();

        // Write to him: the compose window opens with him as the recipient
        Jobs.Tap(LT.OthersProfile.SendMessageButtonTransform.GetComponent<OpenComposeMessageWindow>());
        var compose = LT.CommonUIController.InboxController.ComposeMessageController;
        // Compose opens with bob as the recipient and closes the profile window.
        Assert.True(EngineHost.RunUntil(() => compose.gameObject.activeInHierarchy && compose.RecipientUserName.text == "bob", 300));
        Assert.False(WindowController.Instance.IsWindowOpened(WindowIdentifiers.OthersProfile));

        // Back to his profile from the compose window, and attack him
        Jobs.Tap<InboxOpenOthersProfile>();
        Assert.True(EngineHost.RunUntil(() => WindowController.Instance.IsWindowOpened(WindowIdentifiers.OthersProfile), 300));
        Jobs.Tap(LT.OthersProfile.AttackButtonTransform.GetComponent<Button_OthersProfile_Attack>());
        // Attacking from a profile starts a battle in Ai mode.
        Assert.True(EngineHost.RunUntil(() => LT.Game.CurrentBattleMode == BattleModes.Ai, 300));
        // Reference equality shows the server took bob's own record as alice's opponent.
        Assert.Same(bob.User, alice.Opponent);
    }

    [Fact]
    public void PlayerRemovesAnActivityAndFightsBackFromTheFeed()
    {
        // Assigned inside the login callback so the fight below can be checked against bob's
        // record.
        OtherPlayer bob = null;
        var alice = Jobs.LogIn("alice", user =>
        {
            bob = new OtherPlayer("bob");
            // Two finished offline duels against alice leave two activities in her feed.
            for (var duel = 0; duel < 2; duel++)
            {
                bob.Send(OperationCode.StartOfflineDuelBattleRequest, ParameterCode.LoginId, user.Id);
                bob.Send(OperationCode.FinishOfflineDuelBattleRequest, ParameterCode.IsSuccessful, true);
            }
        });
        var slide = OpenLeftSlideBox();
        // The fifth tab of the left slide box is the activity feed.
        Jobs.Tap(slide.LeftSlideWindowTabController.TabObjects[4]);
        var activities = LT.CommonUIController.PlayerController.ActivityTabController.ActivityScrollView;
        Assert.True(EngineHost.RunUntil(() => activities.Items != null && activities.Items.Values.Count(row => row.gameObject.activeInHierarchy) == 2, 300));

        // One of them removed, from the feed and the server
        var removed = activities.Items.Values.First(item => item.gameObject.activeInHierarchy);
        // The id is kept, since the row object may be reused for other content after the removal.
        var removedId = removed.ActivityFeedItem.ActivityID;
        Jobs.Tap(removed.RemoveButton.GetComponent<Button_Activity_Remove>());
        Assert.True(EngineHost.RunUntil(() => alice.Activities.Count == 1, 300));
        // The removed activity, and only it, is gone at the server: one remains.
        Assert.DoesNotContain(alice.Activities, activity => activity.ActivityID == removedId);
        Assert.True(EngineHost.RunUntil(() => activities.Items.Values.Count(item => item.gameObject.activeInHierarchy) == 1, 100));
        var row = activities.Items.Values.First(item => item.gameObject.activeInHierarchy);
        // The remaining visible row carries the other activity, from bob.
        Assert.NotEqual(removedId, row.ActivityFeedItem.ActivityID);
        Assert.Equal("bob", row.UserNameLabel.text);

        // The row's fight button starts a battle against the player in the activity.
        Jobs.Tap(row.FightButton.GetComponent<Button_Activity_Fight>());
        Assert.True(EngineHost.RunUntil(() => LT.Game.CurrentBattleMode == BattleModes.Ai, 300));
        // The battle's enemy name matches the other duel's author.
        Assert.Equal("bob", LT.GameController.PvpEnemyName);
        Assert.Same(bob.User, alice.Opponent);
    }

    // The arena window from the main menu: the league's reset time as the server gives it, the bronze league's reward
    // shown and claimed after 25 wins (its item worn by its hero); the queue joined and left, and left for good (the
    // client's repeat of the join, 20 s later, is dropped with it); the queue refused with too little energy.
    [Fact]
    public void PlayerClaimsTheLeagueRewardAndJoinsAndLeavesTheArenaQueue()
    {
        LegendaryLibrary.Models.General.ItemData.Item item = null;
        var alice = Jobs.LogIn("alice", user =>
        {
            // Takes the bronze league reward's item from the server's item table.
            item = ServerHost.Users.Data.Items[user.Data.PvpData.PvPLeagueRewards[LegendaryLibrary.Models.Documents.User.Leagues.Bronze].RewardContent.ItemId];
            var character = ServerHost.Users.Data.Settings.Characters[(int)item.CharacterType];
            // Puts a hero of the item's character type on the party, so the claimed item has a
            // hero to wear it.
            user.Heroes.Add(character.CharacterId, new LegendaryLibrary.Models.Documents.User.Hero(character, character.Name) { IsOnParty = true });
            // Twenty-five wins is the number after which this test expects the bronze reward to be
            // claimable.
            user.Data.PvpData.WinCount = 25;
        });
        var arena = LT.ArenaSelectionController;
        Jobs.Tap(LT.transform.root.GetComponentsInChildren<Assets.Scripts.GUI.MainMenu.Button_MainMenu_OpenChildWindow>().First(button => button.TargetWindow == WindowIdentifiers.MapArenaSelection));
        Assert.True(WindowController.Instance.IsWindowOpened(WindowIdentifiers.MapArenaSelection));
        // The rank item shows "25" with the bronze crystal sprite for this user.
        Assert.Equal(("25", "crystalBronze", true), (LT.CommonUIController.RankItem.RankLabel.text, LT.CommonUIController.RankItem.RankSprite.spriteName, LT.CommonUIController.RankItem.gameObject.activeInHierarchy));
        var today = System.DateTime.UtcNow.Date;
        // (DayOfWeek + 6) % 7 counts the days since Monday: Monday gives 0, Sunday 6, Wednesday 2.
        // Subtracting that from 7 gives 7 on a Monday, meaning the following Monday, 1 on a Sunday
        // and 5 on a Wednesday.
        var nextMonday = today.AddDays(7 - ((int)today.DayOfWeek + 6) % 7); // the weekly reset, counted from the calendar's first Monday
        // The label must equal the localized text built from the time left until that Monday,
        // measured from LegendaryTeamUtils.LTDateTimeNow.
        Assert.Equal(string.Format(Loc.ArenaSelection_ResetLeague, LegendaryTeamUtils.GetHighestTwoTimesWithLongString(nextMonday - LegendaryTeamUtils.LTDateTimeNow)), arena.ResetTimeLabel.text);
        // The label must read as words and numbers in one of three unit pairs, depending on how
        // much time is left.
        Assert.Matches(@"^League resets in \d+ (days \d+ hours|hours \d+ minutes|minutes \d+ seconds)$", arena.ResetTimeLabel.text); // in words and numbers, no raw key

        Jobs.Tap(arena.RewardSprite.GetComponent<ArenaSelection_OpenToolTip>()); // the reward's item shown
        Assert.True(LT.CommonUIController.CommonItemToolTip.IsToolTipOpened);
        // The claim button is enabled only when the reward is claimable, which the wins make true.
        Assert.True(arena.IsRewardClaimable);
        Jobs.Tap(arena.ClaimButton);
        // The claimed item ends up in the gear slot of its own item type on the hero of its
        // character type.
        Assert.True(EngineHost.RunUntil(() => alice.Heroes[(int)item.CharacterType].Gear.ContainsKey(item.ItemType), 300));
        Assert.Equal(item.ItemId, alice.Heroes[(int)item.CharacterType].Gear[item.ItemType].ItemId);
        // The client's hero gets the same item, as well as the server record.
        Assert.Equal(item.ItemId, LT.Heroes[(int)item.CharacterType].Gear[item.ItemType].ItemId);
        Assert.True(alice.Data.PvpData.PvPLeagueRewards[LegendaryLibrary.Models.Documents.User.Leagues.Bronze].IsClaimed);

        Jobs.Tap<Button_Map_JoinArenaQueue>();
        // Joining the queue switches the battle mode to Online and opens the versus screen.
        Assert.True(EngineHost.RunUntil(() => LT.Game.CurrentBattleMode == BattleModes.Online && WindowController.Instance.IsWindowOpened(WindowIdentifiers.VersusScreen), 300));
        Jobs.Tap<Button_Map_LeaveArenaQueue>();
        // Leaving returns the mode to Offline and the window to the arena selection.
        Assert.True(EngineHost.RunUntil(() => LT.Game.CurrentBattleMode == BattleModes.Offline && WindowController.Instance.IsWindowOpened(WindowIdentifiers.MapArenaSelection), 300));
        // 1500 steps run past the point where the client would repeat its join.
        EngineHost.Run(25 * 60);
        var bob = new OtherPlayer("bob");
        bob.Send(OperationCode.JoinArenaQueue);
        // A new player who joins is not matched, so alice is no longer in the queue.
        Assert.Null(bob.User.BattleId); // nobody waiting to be matched with
        Assert.Null(alice.BattleId);

        // Energy is set at the server record, which the client's next join request is checked
        // against.
        alice.Data.Energy = 0;
        Jobs.Tap<Button_Map_JoinArenaQueue>();
        Assert.True(EngineHost.RunUntil(() => WindowController.Instance.IsWindowOpened(WindowIdentifiers.InformationScreenInsufficientEnergy), 300));
        // The refusal leaves the mode offline and opens the insufficient-energy screen.
        Assert.Equal(BattleModes.Offline, LT.Game.CurrentBattleMode);
    }

    // A guild member's arena window lists the guild's players by league and rank (the guild window loads their progress);
    // a player's row opens their profile.
    [Fact]
    public void ArenaWindowListsTheGuildsPlayersWhoseRowsOpenTheirProfiles()
    {
        LogInAsGuildLeader("alice", "Knights", "bob");
        // Rank 3 for bob against alice's unset rank decides the order of the two rows below.
        ServerHost.Users.FindByName("bob").Data.PvpData.Rank = 3;
        Jobs.Tap<Button_MainMenu_GuildButton>();
        // Opening the guild window loads the members' progress, which the arena window later
        // lists.
        Assert.True(EngineHost.RunUntil(() => LT.SocialControl.GameFriendsPlayerProgresses.Count == 2, 300));
        // The guild window is closed through the window controller's shared close button before
        // the arena is opened.
        Jobs.Tap(WindowController.Instance.CloseButtonTransform);
        Jobs.Tap(LT.transform.root.GetComponentsInChildren<Assets.Scripts.GUI.MainMenu.Button_MainMenu_OpenChildWindow>().First(button => button.TargetWindow == WindowIdentifiers.MapArenaSelection));
        var rows = LT.ArenaSelectionController.PvpFriendsContainer.GetComponentsInChildren<ArenaSelection_Friends_ScrollViewItem>();
        // Bob, at rank 3, is listed before alice.
        Assert.Equal(new[] { "bob", "alice" }, rows.Select(row => row.PlayerNameLabel.text));
        Assert.Equal("3", rows[0].RankLabel.text);
        Jobs.Tap(rows[0]);
        Assert.True(EngineHost.RunUntil(() => WindowController.Instance.IsWindowOpened(WindowIdentifiers.OthersProfile_FixedPoint), 300));
        Assert.Equal("bob", LT.OthersProfile.OtherProfileData.Name);
    }

    // The guild's players on a stage of the map: the stage's flag shows their avatars, which slide out at a tap; the second
    // opens the window that lists them all, where a row's fight button starts a duel with that player.
    [Fact]
    public void GuildPlayersOnAStageOfTheMapAreListedInTheirWindowAndFought()
    {
        Jobs.LogIn("alice", leader =>
        {
            // The leader has reached map 5 and each member map 3, so the members' flag stands on
            // an earlier stage than hers.
            leader.Data.MaxAchievedMapId = 5;
            new OtherPlayer(leader).Send(OperationCode.CreateGuild, ParameterCode.GuildName, "Knights", ParameterCode.IsPrivate, false);
            foreach (var member in new[] { "bob", "carol", "dave" })
            {
                var player = new OtherPlayer(member);
                player.User.Data.MaxAchievedMapId = 3;
                player.Send(OperationCode.JoinGuild, ParameterCode.GuildID, leader.Data.GuildInfo.GuildID);
            }
        });
        Jobs.Tap<Button_MainMenu_GuildButton>();
        // The progress of all four players must be loaded by the guild window before the map can
        // show them.
        Assert.True(EngineHost.RunUntil(() => LT.SocialControl.GameFriendsPlayerProgresses.Count == 4, 300));
        Jobs.Tap(WindowController.Instance.CloseButtonTransform);
        Jobs.Tap(LT.MainMenuController.CampaignButton);
        Jobs.Tap<Button_MapDifficultySelection>();
        // Picks normal difficulty, so the map shows the normal-mode waypoints.
        Jobs.Tap(LT.MapController.DifficultySelectionController.PveDifficultySelectionTransform.GetComponentsInChildren<Button_Map_SelectDifficulty>().First(button => button.DifficultyMode == LegendaryLibrary.Models.General.MapData.MapModes.Normal));
        // The waypoint at index 3 carries the members' flag.
        var flag = LT.MapController.ClickableWaypoints[3].GetComponentInChildren<MapFacebookFriends>();
        Assert.NotNull(flag.MapFriendsScript);
        // The first tap slides the avatars out; the second, on Friend2, opens the list window.
        Jobs.Tap(flag.ProfilePictureOutsideSprite);
        Jobs.Tap(flag.MapFriendsScript.Friend2);
        Assert.True(WindowController.Instance.IsWindowOpened(WindowIdentifiers.WindowMapFriends));
        var rows = LT.MapController.MapFriendsScrollView.Items.Values.Where(row => row.gameObject.activeInHierarchy).ToList();
        // Sorted by name, so the list's own order does not matter.
        Assert.Equal(new[] { "bob", "carol", "dave" }, rows.Select(row => row.UserNameLabel.text).OrderBy(name => name));
        // A row's fight button starts a duel in Ai mode against that player.
        Jobs.Tap(rows.First(row => row.UserNameLabel.text == "carol").FightButton.GetComponent<MapFriendsFight>());
        Assert.True(EngineHost.RunUntil(() => LT.Game.CurrentBattleMode == BattleModes.Ai, 300));
        Assert.Equal("carol", LT.GameController.PvpEnemyName);
    }

    [Fact]
    public void ChatMessageReachesThePlayersOnTheGlobalChannel()
    {
        Jobs.LogIn("alice");
        // The global channel's name carries the program's environment, so the other client must
        // subscribe to the same name.
        var bob = new OtherChat("bob", "GlobalChat" + Program.Environment);
        Jobs.Find<ChatController>().InputField.value = "Hello all";
        Jobs.Tap<Button_Chat_Send_Message>();
        // One Service call has to deliver the message; exactly one is expected.
        bob.Client.Service();
        var message = Assert.Single(bob.Received);
        Assert.Equal("Hello all", message.MessageContent);
        Assert.Equal("alice", message.UserName);

        // Bob's answer is listed in alice's chat
        bob.Client.PublishMessage("GlobalChat" + Program.Environment, new ChatMessage { ChannelName = "GlobalChat" + Program.Environment, UserName = "bob", UserId = "bob", MessageContent = "Hi alice" }.Serialize());
        var rows = LT.ChatController.ChatScrollView;
        Assert.True(EngineHost.RunUntil(() => rows.Items != null && rows.Items.Values.Any(row => row.gameObject.activeInHierarchy && row.ChatMessage != null && row.ChatMessage.MessageContent == "Hi alice"), 300));

        // Her own message's row opens her profile
        var own = rows.Items.Values.FirstOrDefault(row => row.gameObject.activeInHierarchy && row.ChatMessage != null && row.ChatMessage.MessageContent == "Hello all");
        // Alice's own message must also be among the rows for its tap to be tested.
        Assert.NotNull(own);
        Jobs.Tap(own);
        // Tapping one's own chat row opens one's own profile rather than another player's.
        Assert.True(WindowController.Instance.IsWindowOpened(WindowIdentifiers.UserProfile));
        Assert.True(LT.ProfileController.gameObject.activeInHierarchy);

        // The chat switched off and on again listens for user data once, so each event makes one chat client.
        LT.ChatController.enabled = false;
        LT.ChatController.enabled = true;
        // Reads the private UserDataReceived delegate field declared on GameMode by reflection,
        // then lists its handlers. If the field were not found, GetValue would get a null and the
        // line would throw.
        var listeners = ((System.Delegate)typeof(GameMode).GetField("UserDataReceived", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(LT.Game)).GetInvocationList();
        // Exactly one handler may target the chat controller. A subscription added on enable but
        // not removed on disable would leave two, and each user-data event would then make two
        // chat clients.
        Assert.Single(listeners, listener => listener.Target == (object)LT.ChatController);
    }
}
