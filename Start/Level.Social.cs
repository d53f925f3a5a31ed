// The start's main level, social, guild and arena: the guild window with its tabs and panes, chat, inbox, gifts, activity feed, profiles, arena and rankings.
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Assets.Scripts.GUI.Window;
using Assets.Scripts.Models;
using ExitGames.Client.Photon.Chat;
using LegendaryLibrary;
using LegendaryLibrary.Models.Documents.User;
using LegendaryLibrary.Models.Documents.Guild;
using Newtonsoft.Json;
using UnityEngine;

public static partial class Program
{
    static partial void BuildSocial(LegendaryTeam lt)
    {
        ServeChatHistory();
        // The controllers of the area that run from the start (the rest are windows).
        foreach (var part in new Component[] { lt.ChatController, lt.OthersProfileScreenController })
            part.gameObject.SetActive(true);
        var chat = lt.ChatController;
        chat.ChatAppId = "chat";
        // The main menu's chat: its input, list and send button.
        var mainChat = Part<Window_MainMenu_Chat>(lt.MainMenuController.transform);
        foreach (var part in new Component[] { chat.InputField, chat.InputFieldBackgroundSprite, chat.InputFieldMutedLabel, chat.ChatScrollView })
            part.transform.parent = mainChat.transform;
        Button<Button_Chat_Send_Message>(mainChat.transform);
        chat.ChannelsToJoinOnConnect = new[] { "GlobalChat" + Environment };

        // The guild window: the guild's panes under it, one tab of its strip for each pane.
        var guild = lt.GuildController;
        var guildWindow = guild.GuildWindowsTransform;
        AddWindow(WindowIdentifiers.Guild, guildWindow);
        AddWindow(WindowIdentifiers.Window_GuildProfile_EditSettings, guild.GuildSettings.transform);
        AddWindow(WindowIdentifiers.Profile, lt.ProfileController.transform);
        AddWindow(WindowIdentifiers.OthersProfile_FixedPoint, lt.OthersProfile.transform);
        Button<Button_MainMenu_GuildButton>(lt.MainMenuController.transform);
        Node("Count", lt.MainMenuController.GuildWaitingForApprovalExclamation).AddComponent<UILabel>();
        foreach (var part in new Component[] { guild.GuildTabController, guild.FlagCustomizationController, guild.LabelCommonGuildTitle, guild.LabelCommonNoObjectTitle })
            part.transform.parent = guildWindow;
        // The guild chat itself is the left slide box's first pane (its list is refreshed while the box is open).
        Tabs(guild.GuildTabController, guildWindow, guild.GuildMainWindowController, guild.GuildListWindowController, Node("GuildChatTab", guildWindow).transform,
            guild.WaitingForApprovalListListWindow, guild.GuildPlayerListWindow, guild.GuildActivitiesWindow);

        // The main menu's left slide box, its window shown while it is open: guild chat, mail box,
        // gift requests, gifts to claim and activities, one tab each. It is the main menu's, so it
        // arranges its tabs for the user who logged in when the main menu opens.
        var slide = lt.MainMenuLeftSlideBoxController;
        slide.transform.parent = lt.MainMenuController.transform;
        slide.gameObject.SetActive(true);
        slide.TabLocations = new Vector2[5];
        var box = slide.WindowObject;
        box.gameObject.SetActive(false);
        slide.LeftSlideWindowTabController.transform.parent = box;
        On<Button_MainMenu_LeftSlideBoxClose>(slide.CloseButtonTransform);
        var inbox = lt.CommonUIController.InboxController;
        var mailBox = Node("MailBoxTab", box).transform;
        var compose = inbox.ComposeMessageController;
        inbox.ComposeMessage = compose.transform;
        foreach (var part in new Component[] { inbox.MailBox, inbox.ReadMessage, compose })
            part.transform.parent = mailBox;
        inbox.InboxMessageScrollView.transform.parent = inbox.MailBox;
        Button<ComposeMessage_ButtonCompose>(inbox.MailBox);
        var message = inbox.InboxMessageScrollView.ScrollViewItemPrefab;
        Tappable<InboxMessage_ReadMessage>(message);
        Tappable<InboxMessage_RemoveMessage>(message);
        inbox.BiggerMessageSlot.transform.parent = inbox.ReadMessage;
        On<InboxMessage_ReportSender>(inbox.BiggerMessageSlot.ReportButton);
        Button<Button_Inbox_CloseBiggerMessageSlot>(inbox.ReadMessage);
        foreach (var field in new[] { compose.RecipientUserName, compose.MessageSubject, compose.MessageBody })
            field.gameObject.AddComponent<UIInput>().label = field;
        On<ComposeMessage_ButtonCheckUser>(compose.ButtonCheck);
        Tappable<InboxController_SendMessage>(compose.transform);
        compose.gameObject.SetActive(false);
        chat.GuildChatInputField = guild.GuildChatWindow.GuildChatInputField;
        chat.GuildChatScrollView.transform.parent = guild.GuildChatWindow.transform;
        Button<Button_GuildChat_Send_Message>(guild.GuildChatWindow.transform);
        var gifts = lt.CommonUIController.GiftController;
        var players = lt.CommonUIController.PlayerController;
        Tabs(slide.LeftSlideWindowTabController, box, guild.GuildChatWindow, mailBox, gifts.FacebookSendGiftScrollView, gifts.UserRewardClaimGiftScrollView, players.ActivityTabController);
        var activity = players.ActivityTabController.ActivityScrollView.ScrollViewItemPrefab.GetComponent<ActivityScrollViewItem>();
        activity.gameObject.AddComponent<UIButtonScale>();
        On<Button_Activity_Fight>(activity.FightButton);
        players.PlayerControllerTabController.gameObject.SetActive(false); // a strip with no tabs in the jobs' level

        Button<Button_OthersProfile_Block>(lt.OthersProfile.transform);
        On<Button_OthersProfile_Attack>(lt.OthersProfile.AttackButtonTransform);
        On<OpenComposeMessageWindow>(lt.OthersProfile.SendMessageButtonTransform);
        On<Button_Guild_InviteToGuild>(lt.OthersProfile.InviteToGuildButtonTransform);
        // An activity's remove button; the activities' tab; a mail's sender, the compose window's recipient, its cancel, the reply.
        On<Button_Activity_Remove>(activity.RemoveButton).ActivityScrollViewItem = activity;
        Add<Button_ActivityTab_Open>(slide.LeftSlideWindowTabController.TabObjects[4].gameObject);
        On<Button_InboxMessage_Profile>(message.GetComponent<InboxMessageScrollViewItem>().ProfileButton);
        Tappable<InboxOpenOthersProfile>(compose.transform);
        Button<ComposeMessage_ButtonCancel>(compose.transform);
        On<InboxController_SendMessageOpen>(inbox.BiggerMessageSlot.ReplyButton);
        Button<Button_LeftSlideBox_OpenOthersProfile>(inbox.ReadMessage); // the read mail's sender
        // The box's own close button, and its mail box tab's.
        Button<Button_LeftSlideWindow_Close>(box);
        Add<Button_MainMenu_LeftSlideBox_InboxTabObject>(slide.LeftSlideWindowTabController.TabObjects[1].gameObject);
        Button<Button_MainMenu_OpenGameCenterAchievements>(lt.MainMenuController.transform); // the game services' achievements
        AddWindow(WindowIdentifiers.Inbox, mailBox); // the mail box, as another's profile opens it to write to them
        // The gifts: the gift requests' send-or-claim, the claim list's ask-for-gift, each request row's answer and
        // remove; the Facebook friends' list (to ask them for gifts) with its buttons; the victory screen's friends' arrows.
        Button<Button_MainMenu_AcceptOrClaimRequests>(gifts.FacebookSendGiftScrollView.transform);
        Button<ButtonFacebookAskForGift>(gifts.UserRewardClaimGiftScrollView.transform);
        var request = gifts.FacebookSendGiftScrollView.ScrollViewItemPrefab;
        Add<ButtonFacebookGiftMessage_SendRequest>(request.gameObject);
        Button<ButtonFacebookGiftMessage_Remove>(request);
        var friends = gifts.FacebookFriendScrollView.transform;
        friends.parent = box;
        friends.gameObject.SetActive(false);
        // The ask-for-gift window is the friends' list's own object, which the gifts show in the claim list's place and
        // hide again (it wakes at its first showing, once the friends are known); its select-all and send buttons.
        Object.DestroyImmediate(gifts.AskForGiftController.gameObject);
        var ask = gifts.AskForGiftController = friends.gameObject.AddComponent<Window_MainMenu_FacebookAskForGift>();
        Fill(ask, 1);
        On<Button_CommonUI_SelectAllFacebook>(ask.SelectDeselectButton);
        On<Button_FacebookFriends_Request>(ask.SendButton);
        Button<Button_CommonUI_AskToFriends>(friends);
        Button<Button_CommonUI_OtherFriendsOnFacebook>(friends);
        Tappable<Facebook_AskForGift_Close>(friends);
        Button<Button_FacebookGift_CloseSubwindow>(friends);
        foreach (var direction in new[] { ArrowDirections.Up, ArrowDirections.Down })
            Button<Button_FacebookFriends_Arrow>(lt.GameController.VictoryScreenScript.FacebookFriendsController.transform).Direction = direction;
        Button<Button_InviteFriends>(lt.GameController.VictoryScreenScript.FacebookFriendsController.transform);

        // The arena: its window (from the main menu) joins the queue, the versus screen leaves it.
        AddWindow(WindowIdentifiers.MapArenaSelection, lt.ArenaSelectionController.transform);
        Button<Assets.Scripts.GUI.MainMenu.Button_MainMenu_OpenChildWindow>(lt.MainMenuController.transform).TargetWindow = WindowIdentifiers.MapArenaSelection;
        Button<Button_Map_JoinArenaQueue>(lt.ArenaSelectionController.transform);
        AddWindow(WindowIdentifiers.VersusScreen, lt.CommonUIController.VersusScreenController.transform);
        Button<Button_Map_LeaveArenaQueue>(lt.CommonUIController.VersusScreenController.transform);
        // The window controller's energy bar is the energy panel (the bar the main menu and the arena window show, on which an
        // arena match's start plays its energy's fall).
        var windows = Get<WindowController>();
        Object.DestroyImmediate(windows.ResourceBarEnergyTransform.gameObject);
        windows.ResourceBarEnergyTransform = lt.CommonUIController.EnergyPanelController.transform;
        BuildArenaAndRankings(lt);

        // The rankings window (from the main menu), a tab for the PvP list and one for the team list. The window is a panel of
        // the rankings' controller, which is awake from the start: the first fetch of the rankings (at log-in) comes before the
        // window's first opening, and the controller keeps what it brings for the window's lists.
        var ranking = lt.RankingController;
        ranking.gameObject.SetActive(true);
        var rankingWindow = Node("RankingWindow", ranking.transform).transform;
        ranking.RankingTabController.transform.parent = ranking.RankingTitle.transform.parent = rankingWindow;
        AddWindow(WindowIdentifiers.Ranking, rankingWindow);
        Button<Assets.Scripts.GUI.MainMenu.Button_MainMenu_OpenChildWindow>(lt.MainMenuController.transform).TargetWindow = WindowIdentifiers.Ranking;
        lt.MainMenuController.RankingButton = Button<Button_Mainmenu_Ranking>(lt.MainMenuController.transform); // the main menu's ranking button, as the tutorial unlocks it
        var pvp = Node("PVPRank", ranking.transform).AddComponent<OnlinePvpRankingWindowScript>();
        var pve = Node("PVERank", ranking.transform).AddComponent<OnlinePveRankingWindowScript>();
        Tabs(ranking.RankingTabController, rankingWindow, pvp, pve);
        ranking.RankingTabController.TabObjects[0].TabTag = "PVPRank";
        ranking.RankingTabController.TabObjects[1].TabTag = "PVERank";
        ranking.RankingPVPItemContainer.parent = pvp.transform;
        ranking.RankingPVEItemContainer.parent = pve.transform;
        ranking.RankingPVPItemContainer.gameObject.AddComponent<UIGrid>();
        ranking.RankingPVEItemContainer.gameObject.AddComponent<UIGrid>();
        ranking.RankingPVPItem.gameObject.SetActive(false);
        ranking.RankingPVEItem.gameObject.SetActive(false);

        var list = guild.GuildListWindowController;
        On<Button_Guild_CreateGuildWindowOpen>(list.GuildListWindow.CreateGuildButton);
        On<Button_Guild_GuildList_Search>(list.GuildListWindow.SearchButton);
        On<Button_Guild_GuildList_Next>(list.GuildListWindow.NextButton);
        On<Button_Guild_GuildList_Previous>(list.GuildListWindow.PreviousButton);
        On<Button_Guild_GuildList_Clean>(list.GuildListWindow.CleanButton);
        var create = list.CreateGuildWindow;
        On<Button_Guild_CreateGuild>(create.CreateGuildButton);
        // The name's and the description's counters run as their inputs change, as the window's handlers expect.
        create.GuildNameInput.onChange.Add(new EventDelegate(create, "NameInputFieldCharacterCounter"));
        create.GuildDescriptionInput.onChange.Add(new EventDelegate(create, "DescriptionInputFieldCharacterCounter"));
        // The create window's public/private choice and the settings' join choice are radio pairs (a group of their window's).
        create.TooglePublicGuild.group = create.TogglePrivateGuild.group = (int)WindowIdentifiers.Guild;
        var settings = guild.GuildSettings;
        settings.EveryoneCanJoinToggle.group = settings.RequiresApprovalToggle.group = (int)WindowIdentifiers.Window_GuildProfile_EditSettings;
        settings.DescriptionLabel.gameObject.AddComponent<UIInput>().label = settings.DescriptionLabel; // the description the leader types

        // The flag's editor window, from the create window's flag (a new guild's) and the guild profile's edit button:
        // the part the arrows change, the arrows, a picker for each colour of the guild's palette, a random flag, done.
        var flag = guild.FlagCustomizationController;
        AddWindow(WindowIdentifiers.FlagCustomize, flag.transform);
        flag.Window_EditFlag.transform.parent = flag.transform;
        flag.Window_EditFlag.gameObject.SetActive(true);
        On<GuildFlags_FlagWindow_Open>(create.FlagSprite).FlagType = FlagType.FirstCreate;
        foreach (var part in new[] { BannerAssetTypes.Flag, BannerAssetTypes.FlagColor, BannerAssetTypes.FlagIcon, BannerAssetTypes.FlagIconColor })
            Button<GuildFlags_BannerAssetTypeButton>(flag.transform).BannerAssetType = part;
        foreach (var direction in new[] { ChangeDirection.Left, ChangeDirection.Right })
            Button<Button_Guild_ChangeFlagItem>(flag.transform).ChangeDirection = direction;
        foreach (var color in new[] { GuildColors.Black, GuildColors.Blue, GuildColors.Green, GuildColors.Olive, GuildColors.Orange, GuildColors.Red,
            GuildColors.Purple, GuildColors.Pink, GuildColors.White, GuildColors.Gold, GuildColors.DarkPurple })
            Button<Button_Guild_FlagColorPicker>(flag.transform).CurrentSelectedColor = color;
        Button<GuildFlags_Random_Button>(flag.transform);
        Tappable<GuildFlags_FlagWindow_Complete>(flag.transform);

        var profile = guild.GuildMainWindowController.GuildProfileWindow;
        var join = Button<Button_GuildProfile_JoinGuild>(profile.transform);
        profile.LabelJoinOrSendRequestToGuild.transform.parent = join.transform;
        On<Button_GuildProfile_LeaveGuild>(profile.LeaveGuildButton);
        On<GuildFlags_FlagWindow_Open>(profile.EditFlagButtonTransform).FlagType = FlagType.Edit;
        On<Button_GuildProfile_EditSettings>(profile.EditSettingsButtonTransform);
        On<Button_GuildProfile_BackButton>(profile.BackButtonTransform);
        Button<Button_GuildProfile_GiftLevelToolTip>(profile.GiftLevelProgressBarTransform).ToolTipTransform.gameObject.SetActive(false);
        Button<Button_Guild_EditPreferences>(guild.GuildSettings.transform);
        foreach (var members in new[] { profile.GuildProfileScrollView.ScrollViewItemPrefab, guild.GuildPlayerListWindow.GuildPlayerListScrollView.ScrollViewItemPrefab })
        {
            var row = members.GetComponent<GuildProfilePlayerScrollViewItem>();
            On<Button_GuildProfile_KickFromGuild>(row.KickButtonTransform);
            On<Button_GuildProfile_SetAsModerator>(row.ChangePlayerGuildRankButtonTransform);
            row.SupportButtonTransform.parent = row.SupportTransform;
            On<Button_GuildProfile_SendGiftToUser>(row.SupportButtonTransform);
        }
        // A member's row of the guild profile: its aid's tooltip, and its gift button.
        var member = profile.GuildProfileScrollView.ScrollViewItemPrefab;
        var shown = member.gameObject.activeSelf;
        member.gameObject.SetActive(false); // the aid button wakes with its tooltip in the row, as the row prefab holds it
        var aid = Button<Button_GuildProfile_AidTooltipButton>(member);
        aid.AidTooltip.parent = member;
        aid.AidTooltip.gameObject.SetActive(false);
        member.gameObject.SetActive(shown);
        Button<Button_Guild_SendGift>(member);
        // A waiting request's decline; the guild activities' rows, which scale when tapped.
        Button<GuildWaitingForApproval_Decline_Button>(guild.WaitingForApprovalListListWindow.GuildWaitingForApprovalListScrollView.ScrollViewItemPrefab);
        guild.GuildActivitiesWindow.GuildActivitiesScrollView.ScrollViewItemPrefab.gameObject.AddComponent<UIButtonScale>();
    }

    // The arena window's league reward (its claim button, the reward's tooltip) and its friends' rows, the rankings' rows
    // that open a player's profile.
    static void BuildArenaAndRankings(LegendaryTeam lt)
    {
        var arena = lt.ArenaSelectionController;
        lt.CommonUIController.RankItem.gameObject.AddComponent<BoxCollider>(); // the rank shown, its tap switched as it shows
        lt.CommonUIController.RankItem.transform.parent = lt.MainMenuController.ProfileInformationsWindow.transform; // shown and hidden with the profile button, reading the user's rank as it shows
        arena.ClaimButton.gameObject.AddComponent<UISprite>();
        arena.ClaimButton.gameObject.AddComponent<BoxCollider>();
        arena.ClaimRewardButtonLabel.transform.parent = arena.ClaimButton.transform;
        arena.RewardSprite.gameObject.AddComponent<ArenaSelection_OpenToolTip>();
        arena.PvpFriendsContainer.gameObject.AddComponent<UIGrid>();
        var friend = arena.PvpFriendsItem.gameObject; // the row the window copies for each friend, shut
        friend.AddComponent<UISprite>();
        Fill(friend.AddComponent<ArenaSelection_Friends_ScrollViewItem>(), 1);
        friend.SetActive(false);
        foreach (var row in new Component[] { lt.RankingController.RankingPVPItem, lt.RankingController.RankingPVEItem })
        {
            row.gameObject.AddComponent<UISprite>();
            row.gameObject.AddComponent<BoxCollider>();
        }

        // The map's friends: the avatars a stage's flag shows for the players on it (their widget, copied for each flag,
        // shut), the window that lists them all, each row opening the player's profile, its fight button a duel.
        var map = lt.MapController;
        foreach (var flag in map.GetComponentsInChildren<Button_Map_ClickableWaypoint>(true))
        {
            var onFlag = flag.GetComponentInChildren<MapFacebookFriends>(true);
            onFlag.Index = flag.Index; // the stage whose players it shows
            Object.DestroyImmediate(onFlag.MapFriendsScript.gameObject); // the widget comes from MapFriendsItem once players are there
        }
        var friends = map.MapFriendsItem.gameObject;
        Fill(friends.AddComponent<MapFriendsScript>(), 1);
        friends.SetActive(false);
        var list = map.MapFriendsScrollView;
        AddWindow(WindowIdentifiers.WindowMapFriends, list.transform);
        list.Grid.cellHeight = 60;
        list.Panel.baseClipRegion = new Vector4(0, 0, 300, 300);
        var player = list.ScrollViewItemPrefab.GetComponent<MapFriendsScrollViewItem>();
        player.gameObject.AddComponent<UISprite>();
        On<MapFriendsFight>(player.FightButton);
    }

    // The leagues' rewards that the host gives the server (the data files hold none): the items data's PvP items by
    // level, one a league in turn (any items when none is of that class).
    static Dictionary<Leagues, int> LeagueRewards(Dictionary<int, LegendaryLibrary.Models.General.ItemData.Item> items)
    {
        var pvp = items.Values.Where(item => item.ItemClass == LegendaryLibrary.Models.General.ItemData.ItemClasses.PvP).ToList();
        var rewards = (pvp.Count > 0 ? pvp : items.Values.ToList()).OrderBy(item => item.Level).ThenBy(item => item.ItemId).ToList();
        return ((Leagues[])System.Enum.GetValues(typeof(Leagues))).Select((league, i) => new { league, rewards[i % rewards.Count].ItemId }).ToDictionary(reward => reward.league, reward => reward.ItemId);
    }

    // Resources: each character's figure for the profile windows (Characters_GUI/<type>_Profile).
    static partial void RegisterSocialPrefabs()
    {
        foreach (var type in System.Enum.GetNames(typeof(LegendaryLibrary.Models.General.CharacterData.CharacterTypes)))
        {
            var figure = new GameObject(type + "_Profile");
            figure.SetActive(false);
            figure.AddComponent<SkeletonAnimation>();
            figure.AddComponent<UIDragScrollView>();
            Fill(figure.AddComponent<ProfileCharacterScript>(), 1);
            EngineHost.RegisterResource("Characters_GUI/" + type + "_Profile", figure);
        }
    }

    // A tab strip's tabs, one for each pane (under the window that shows them), the panes shut until their tab is chosen.
    static void Tabs(PanTabController strip, Transform window, params Component[] panes)
    {
        foreach (var pane in panes)
        {
            pane.transform.parent = window;
            pane.gameObject.SetActive(false);
            var tab = Tappable<PanTabObject>(strip.transform);
            tab.TabObjectTransform = pane.transform;
            Node("Count", tab.TabNotificationSprite.transform).AddComponent<UILabel>();
            strip.TabObjects.Add(tab);
        }
    }

    // A part that takes taps (its sprite and collider), its fields filled.
    static T Tappable<T>(Transform parent) where T : Component
    {
        var node = Node(typeof(T).Name, parent);
        node.AddComponent<UISprite>();
        node.AddComponent<BoxCollider>();
        var part = node.AddComponent<T>();
        Fill(part, 1);
        return part;
    }

    // A button's script on a widget of the scene (its sprite and collider).
    static T On<T>(Component widget) where T : Component
    {
        if (widget.GetComponent<UIWidget>() == null) widget.gameObject.AddComponent<UISprite>();
        return widget.gameObject.AddComponent<T>();
    }

    static HttpListener _chatHistory;

    // The chat server that urladresses' ChatServerUrl names (http://localhost:8643, a port of its
    // own beside the file server's, as its answers come from this process's chat hub): a channel's
    // history is the messages the hub holds for it, in the JSON that ChatController reads; a
    // message sent to it is already on its channel.
    static void ServeChatHistory()
    {
        if (_chatHistory != null) return;
        _chatHistory = new HttpListener();
        _chatHistory.Prefixes.Add("http://localhost:8643/message/");
        try { _chatHistory.Start(); }
        catch (HttpListenerException) { return; } // another start on this machine serves it
        Task.Run(() =>
        {
            while (true)
            {
                var context = _chatHistory.GetContext();
                var messages = ChatServerStandIn.Messages(context.Request.QueryString["ChannelName"] ?? "").Select(message => new ChatMessage(new ByteStream((byte[])message))).Select(message => new
                {
                    message.Channel, message.ChannelName, message.Rank, League = (int)message.League, message.MessageContent, message.PlatformUserID,
                    message.GuildName, SentOn = message.SentOn.ToString("o"), UserID = message.UserId, message.UserName
                });
                context.Response.OutputStream.Write(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new { messages })));
                context.Response.Close();
            }
        });
    }
}
