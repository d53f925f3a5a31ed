using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Assets.Dranolio.PanAdSales;
using Assets.Scripts.ConnectionHelper;
using Assets.Scripts.GUI.Window;
using ExitGames.Client.Photon;
using LegendaryLibrary.Models.Documents.Guild;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Models.General.AdSalesData;
using LegendaryLibrary.Models.General.GameData;
using LegendaryLibrary.Models.General.MailboxData;
using LegendaryLibrary.Photon.Operations;
using LegendaryServer;
using UnityEngine;
using Xunit;

/// <summary>
/// The part of the game's scene the social jobs reach, built as Unity loads a scene: each
/// controller on its own object, its widget fields holding widgets of their own (with a collider,
/// as NGUI buttons have), its fields of another controller pointing at the one built; nothing
/// wakes until Wake. Then a user of the server stand-in logs in through PhotonGameClient.
/// </summary>
static class SocialScene
{
    public const string Master = "localhost:5055", Game = "localhost:5056";
    static readonly Dictionary<Type, Component> Built = new Dictionary<Type, Component>();
    static GameObject Root;

    public static T Get<T>() where T : Component { return (T)Built[typeof(T)]; }
    public static LegendaryTeam LT { get { return LegendaryTeam.Instance; } }

    public static void Build(params Type[] types)
    {
        EngineHost.Reset();
        Built.Clear();
        Root = new GameObject("Scene");
        Root.SetActive(false);
        var settings = (GameSettings)RuntimeHelpers.GetUninitializedObject(typeof(GameSettings));
        settings.GameServerConstants = (GameServerConstants)RuntimeHelpers.GetUninitializedObject(typeof(GameServerConstants));
        settings.GameServerConstants.GuildCreateFee = 100;
        settings.GameServerConstants.MaxNumberOfGuildMembers = 30;
        settings.GameServerConstants.MaxEnergy = 50;
        settings.GameServerConstants.EnergyGiftReward = 5;
        settings.AdSales = new Dictionary<AdTypes, PanAdvertisement> { { AdTypes.PvPStart, new PanAdvertisement() } };
        ServerHost.Start(Master, Game, new GameData { Settings = settings });
        var bundles = new GameObject("PanAssetBundle") { tag = "PanAssetBundle" };
        bundles.transform.parent = Root.transform;
        Built[typeof(Assets.Dranolio.PanAssetBundle.PanAssetBundle)] = bundles.AddComponent<Assets.Dranolio.PanAssetBundle.PanAssetBundle>();
        Wire(Built[typeof(AssetBundleController)] = bundles.AddComponent<AssetBundleController>(), 0);
        var all = new[] { typeof(LegendaryTeam), typeof(ClientEnvironmentController), typeof(PhotonGameClient), typeof(LevelSelectionController),
            typeof(CommonUIController), typeof(InformationScreenController), typeof(WindowController), typeof(ConnectionHelper), typeof(LoadingController), typeof(ProfileController) }.Concat(types).ToList();
        foreach (var type in all) Make(type, Root.transform).gameObject.SetActive(type != typeof(LevelSelectionController) && type != typeof(ProfileController));
        var camera = new GameObject("UI Root");
        camera.AddComponent<Camera>();
        camera.AddComponent<UICamera>();
        foreach (var type in all.Skip(1)) Wire(Built[type], 3);
        Wire(Built[typeof(LegendaryTeam)], 0);
        Windows((WindowIdentifiers.InformationScreen, Get<InformationScreenController>()));
        if (Built.ContainsKey(typeof(ChatController))) Get<ChatController>().ChannelsToJoinOnConnect = new[] { "GlobalChatLive" };
        ExitGames.Client.Photon.Chat.ChatServerStandIn.Open();
    }

    static Component Make(Type type, Transform parent, bool register = true)
    {
        var gameObject = new GameObject(type.Name);
        gameObject.SetActive(false);
        if (parent != null) gameObject.transform.parent = parent;
        var component = gameObject.AddComponent(type);
        if (register) Built[type] = component;
        return component;
    }

    /// <summary>Fills a list the scene holds (tabs, slots) with count wired objects of its own.</summary>
    public static void Fill<T>(List<T> list, int count, Component owner) where T : Component
    {
        for (var i = 0; i < count; i++)
        {
            var item = (T)Make(typeof(T), owner.transform, false);
            Wire(item, 1);
            item.gameObject.SetActive(true);
            list.Add(item);
        }
    }

    static void Wire(Component owner, int depth)
    {
        for (var type = owner.GetType(); type.Assembly == typeof(LegendaryTeam).Assembly; type = type.BaseType)
            foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                var fieldType = field.FieldType;
                if (field.Name == "ScrollViewItemPrefab" && type.IsGenericType)
                {
                    // The rows' prefab: an object with the row's component, kept out of the scene
                    var row = Make(type.GetGenericArguments()[1], null, false);
                    row.gameObject.AddComponent<BoxCollider>();
                    Wire(row, 1);
                    EngineHost.RegisterResource(type.Name + "." + owner.name, row.gameObject);
                    field.SetValue(owner, row.transform);
                }
                if (!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null || field.GetValue(owner) as UnityEngine.Object != null) continue;
                // A scene never holds a null list or text
                if (field.GetValue(owner) == null && (fieldType.IsArray || fieldType.IsGenericType && fieldType.GetGenericTypeDefinition() == typeof(List<>)))
                    field.SetValue(owner, fieldType.IsArray ? Array.CreateInstance(fieldType.GetElementType(), 0) : Activator.CreateInstance(fieldType));
                if (fieldType == typeof(string) && field.GetValue(owner) == null) field.SetValue(owner, "");
                if (fieldType == typeof(GameObject)) field.SetValue(owner, Widget(owner, field.Name, null).gameObject);
                else if (fieldType == typeof(Transform)) field.SetValue(owner, Widget(owner, field.Name, null).transform);
                else if (!typeof(Component).IsAssignableFrom(fieldType) || fieldType.IsAbstract || fieldType.ContainsGenericParameters) continue;
                else if (fieldType.Assembly != typeof(LegendaryTeam).Assembly) field.SetValue(owner, Widget(owner, field.Name, fieldType));
                else
                {
                    var built = Built.Values.FirstOrDefault(fieldType.IsInstanceOfType);
                    if (built == null && depth > 0)
                    {
                        // Controllers and lists run from the start; windows and the rest wait to be opened
                        Wire(built = Make(fieldType, owner.transform), depth - 1);
                        built.gameObject.SetActive(fieldType.Name.EndsWith("ScrollView") || fieldType.Name.EndsWith("Controller") && !fieldType.Name.Contains("Window"));
                    }
                    if (built != null) field.SetValue(owner, built);
                }
            }
    }

    static Component Widget(Component owner, string name, Type type)
    {
        var gameObject = new GameObject(name);
        gameObject.transform.parent = owner.transform;
        gameObject.AddComponent<BoxCollider>();
        return type == null ? gameObject.transform : gameObject.AddComponent(type);
    }

    /// <summary>Shows a window of the scene: it and the objects above it become active.</summary>
    public static void Open(Component window)
    {
        for (var transform = window.transform; transform != null; transform = transform.parent) transform.gameObject.SetActive(true);
    }

    /// <summary>A tap on a button of the scene that has the given handler (inside a row when given).</summary>
    public static void Click<T>(Component row = null) where T : Component
    {
        var button = new GameObject(typeof(T).Name);
        button.SetActive(false);
        if (row != null) button.transform.parent = row.transform;
        button.AddComponent<T>();
        button.SetActive(true);
        UICamera.Click(button);
        EngineHost.Step();
    }

    /// <summary>The rows a list shows.</summary>
    public static List<TItem> Rows<TData, TItem>(Assets.Dranolio.PanScrollView.PanScrollView<TData, TItem> list) where TItem : Assets.Dranolio.PanScrollView.PanScrollViewItem<TData>
    {
        return list.Items == null ? new List<TItem>() : list.Items.Values.ToList();
    }

    /// <summary>Another player, on a connection of their own to the game server.</summary>
    public sealed class Player : IPhotonPeerListener
    {
        readonly PhotonPeer _peer;
        public readonly ServerUser User;
        public OperationResponse Response;

        public Player(string name)
        {
            User = ServerHost.Users.Create(name, PlatformTypes.StandAlone);
            User.Secret = "secret";
            User.Data.Gold = 1000;
            _peer = new PhotonPeer(this, ConnectionProtocol.Udp);
            _peer.Connect(Game, "GameServer1");
            Send(OperationCode.AuthenticationRequest, ParameterCode.LoginId, User.Id, ParameterCode.ProfileSecret, User.Secret);
        }

        public OperationResponse Send(OperationCode code, params object[] keysAndValues)
        {
            var parameters = new Dictionary<byte, object>();
            for (var i = 0; i < keysAndValues.Length; i += 2) parameters[(byte)(ParameterCode)keysAndValues[i]] = keysAndValues[i + 1];
            _peer.Service();
            _peer.OpCustom((byte)code, parameters, true);
            _peer.Service();
            return Response;
        }

        public void DebugReturn(DebugLevel level, string message) { }
        public void OnOperationResponse(OperationResponse operationResponse) { Response = operationResponse; }
        public void OnStatusChanged(StatusCode statusCode) { }
        public void OnEvent(EventData eventData) { }
    }

    /// <summary>Registers the windows the jobs open with WindowController, as its WindowsData list in the scene.</summary>
    public static void Windows(params (WindowIdentifiers id, Component window)[] windows)
    {
        var controller = Get<WindowController>();
        controller.WindowsData = (controller.WindowsData ?? new WindowData[0]).Concat(windows.Select(w => new WindowData { WindowIdentifier = w.id, WindowTransform = w.window.transform })).ToArray();
    }

    /// <summary>Wakes the scene and logs a new user of the server in, as the game does after the master server.</summary>
    public static ServerUser Wake(string name)
    {
        Root.SetActive(true);
        // What the game loader takes from the game settings
        LT.GameServerConstants = ServerHost.Users.Data.Settings.GameServerConstants;
        if (Built.ContainsKey(typeof(AdSalesController))) Get<AdSalesController>().PanAdSales.Advertisements = ServerHost.Users.Data.Settings.AdSales;
        EngineHost.Step();
        var user = ServerHost.Users.Create(name, PlatformTypes.StandAlone);
        user.Secret = "secret";
        user.Data.Gold = 1000;
        user.Data.CurrentTutorialStep = (byte)TutorialSteps.Completed;
        LT.LoginId = user.Id;
        LT.Secret = user.Secret;
        PhotonGameClient.Instance.Initialize(user.Id, Game);
        Assert.True(EngineHost.RunUntil(() => LT.UserData != null, 300));
        // As the main menu's start does with the user's data
        LT.CurrentTutorialStep = (TutorialSteps)LT.UserData.CurrentTutorialStep;
        EngineHost.Run(30);
        return user;
    }
}

[Collection("Engine")]
public class SocialTests
{
    [Fact]
    public void CreatedGuildIsFoundInTheGuildList()
    {
        var guild = GuildScene();
        CreateGuild(guild, "Knights");
        Assert.Equal("Knights", SocialScene.LT.UserData.GuildInfo.GuildName);
        Assert.Equal(900, SocialScene.LT.UserData.Gold);

        var list = guild.GuildListWindowController.GuildListWindow;
        guild.GuildListWindowController.OpenWindow(GuildListWindows.GuildList);
        list.GuildNameInput.value = "Knig";
        SocialScene.Click<Button_Guild_GuildList_Search>();
        Assert.True(EngineHost.RunUntil(() => SocialScene.Rows(list.GuildListScrollView).Any(row => row.LabelGuildName.text == "Knights"), 300));
    }

    [Fact]
    public void PlayerJoinsAndLeavesAGuild()
    {
        var guild = GuildScene();
        var owner = new SocialScene.Player("bob");
        owner.Send(OperationCode.CreateGuild, ParameterCode.GuildName, "Owls", ParameterCode.IsPrivate, false);
        var list = guild.GuildListWindowController.GuildListWindow;
        SocialScene.Open(list);
        Assert.True(EngineHost.RunUntil(() => SocialScene.Rows(list.GuildListScrollView).Count == 1, 300));
        UICamera.Click(SocialScene.Rows(list.GuildListScrollView)[0].gameObject);
        Assert.True(EngineHost.RunUntil(() => guild.OtherGuildProfile != null, 300));

        SocialScene.Click<Button_GuildProfile_JoinGuild>();
        Assert.True(EngineHost.RunUntil(() => guild.GuildProfile != null, 300));
        Assert.Equal(owner.User.Data.GuildInfo.GuildID, SocialScene.LT.UserData.GuildInfo.GuildID);
        Assert.Equal(2, guild.GuildProfile.Members.Count);

        SocialScene.Click<Button_GuildProfile_LeaveGuild>();
        Assert.True(EngineHost.RunUntil(() => guild.GuildProfile == null, 300));
        Assert.True(string.IsNullOrEmpty(ServerHost.Users.FindByName("alice").Data.GuildInfo.GuildID));
    }

    [Fact]
    public void LeaderMakesAMemberModeratorAndKicksHim()
    {
        var guild = GuildScene();
        CreateGuild(guild, "Knights");
        var member = new SocialScene.Player("bob");
        member.Send(OperationCode.JoinGuild, ParameterCode.GuildID, guild.GuildProfile.GuildID);
        Assert.True(EngineHost.RunUntil(() => guild.GuildProfile.Members.Count == 2, 300));
        var players = guild.GuildPlayerListWindow;
        SocialScene.Open(players);
        Assert.True(EngineHost.RunUntil(() => SocialScene.Rows(players.GuildPlayerListScrollView).Count == 1, 300));
        var row = SocialScene.Rows(players.GuildPlayerListScrollView)[0];

        SocialScene.Click<Button_GuildProfile_SetAsModerator>(row);
        SocialScene.Click<Button_InformationScreen_Yes>();
        Assert.True(EngineHost.RunUntil(() => member.User.Data.GuildInfo.GuildRank == GuildRanks.Moderator, 300));

        SocialScene.Click<Button_GuildProfile_KickFromGuild>(row);
        var yes = new GameObject("yes").AddComponent<Button_InformationScreen_Respond>();
        yes.ButtonType = InformationScreenButtons.Left;
        UICamera.Click(yes.gameObject);
        Assert.True(EngineHost.RunUntil(() => string.IsNullOrEmpty(member.User.Data.GuildInfo.GuildID), 300));
    }

    [Fact]
    public void GuildChatMessageIsSentAndListed()
    {
        var guild = GuildScene();
        CreateGuild(guild, "Knights");
        var chat = SocialScene.LT.ChatController;
        SocialScene.Open(guild.GuildChatWindow);
        chat.GuildChatInputField.value = "Hello guild";
        SocialScene.Click<Button_GuildChat_Send_Message>();
        Assert.True(EngineHost.RunUntil(() => SocialScene.Rows(chat.GuildChatScrollView).Any(row => row.ChatMessage != null && row.ChatMessage.MessageContent == "Hello guild"), 300));
        Assert.Equal("alice", chat.ReturnGuildChatList().Single().UserName);
    }

    [Fact]
    public void MailIsComposedThenReadReportedAndRemoved()
    {
        SocialScene.Build(typeof(MainMenu_LeftSlideBoxController), typeof(MainMenuController));
        var slide = SocialScene.Get<MainMenu_LeftSlideBoxController>();
        SocialScene.Fill(slide.LeftSlideWindowTabController.TabObjects, 3, slide);
        var alice = SocialScene.Wake("alice");
        var bob = new SocialScene.Player("bob");
        var inbox = SocialScene.LT.CommonUIController.InboxController;
        var compose = inbox.ComposeMessageController;
        foreach (var label in new[] { compose.RecipientUserName, compose.MessageSubject, compose.MessageBody })
            label.gameObject.AddComponent<UIInput>().label = label;

        SocialScene.Click<ComposeMessage_ButtonCompose>();
        compose.RecipientUserName.GetComponent<UIInput>().value = "bob";
        SocialScene.Click<ComposeMessage_ButtonCheckUser>();
        Assert.True(EngineHost.RunUntil(() => !compose.ButtonCheck.gameObject.activeSelf, 300));
        compose.MessageSubject.GetComponent<UIInput>().value = "Hi";
        compose.MessageBody.GetComponent<UIInput>().value = "Join us";
        SocialScene.Click<InboxController_SendMessage>();
        Assert.True(EngineHost.RunUntil(() => bob.User.Mails.Count == 1, 300));
        Assert.Equal("Join us", bob.User.Mails[0].Body);

        SocialScene.Open(inbox.InboxMessageScrollView);
        bob.Send(OperationCode.ComposeMail, ParameterCode.UserMailContent, new UserMailContent { RecipientID = alice.Id, RecipientName = "alice", Subject = "Spam", Body = "Buy gold" }.Serialize());
        Assert.True(EngineHost.RunUntil(() => SocialScene.Rows(inbox.InboxMessageScrollView).Count == 1, 300));
        var row = SocialScene.Rows(inbox.InboxMessageScrollView)[0];
        SocialScene.Click<InboxMessage_ReadMessage>(row);
        Assert.True(EngineHost.RunUntil(() => inbox.BiggerMessageSlot.LabelMessage.text == "Buy gold", 300));

        SocialScene.Click<InboxMessage_ReportSender>();
        SocialScene.Click<Button_InformationScreen_Yes>();
        Assert.True(EngineHost.RunUntil(() => ServerHost.Game.Complaints.Any(c => c.ReportedUserID == bob.User.Id), 300));

        SocialScene.Click<InboxMessage_RemoveMessage>(row);
        Assert.True(EngineHost.RunUntil(() => alice.Mails.Count == 0, 300));
        Assert.Empty(inbox.MailSummaries);
    }

    [Fact]
    public void PlayerJoinsAndLeavesTheArenaQueue()
    {
        SocialScene.Build(typeof(MainMenuController), typeof(AdSalesController));
        SocialScene.Windows((WindowIdentifiers.VersusScreen, SocialScene.Get<CommonUIController>().VersusScreenController));
        SocialScene.Wake("alice");
        // The ad customer that the country look-up (a web address) would make
        SocialScene.Get<AdSalesController>().PanCustomer = new PanCustomer();
        SocialScene.Click<Button_Map_JoinArenaQueue>();
        Assert.True(EngineHost.RunUntil(() => SocialScene.LT.Game.CurrentBattleMode == BattleModes.Online, 300));
        SocialScene.Click<Button_Map_LeaveArenaQueue>();
        Assert.True(EngineHost.RunUntil(() => SocialScene.LT.Game.CurrentBattleMode == BattleModes.Offline, 300));
    }

    [Fact]
    public void RankingListIsFilledFromTheServersAnswer()
    {
        SocialScene.Build(typeof(RankingController));
        var ranking = SocialScene.Get<RankingController>();
        ranking.RankingPVPItemContainer.gameObject.AddComponent<UIGrid>();
        ranking.RankingPVEItemContainer.gameObject.AddComponent<UIGrid>();
        SocialScene.Wake("alice");
        new SocialScene.Player("bob").User.Data.PvpData.Rank = 7;
        SocialScene.Open(ranking);
        ranking.GetTopPlayers();
        Assert.True(EngineHost.RunUntil(() => ranking.CurrentPVPStanding == 2, 300));
        new GameObject("PvP tab", typeof(OnlinePvpRankingWindowScript)).transform.parent = ranking.transform;
        EngineHost.Step();
        Assert.Equal(new[] { "bob", "alice" }, ranking.RankingPvPList.Select(row => row.UserNameLabel.text));
        Assert.Equal("7", ranking.RankingPvPList[0].UserRankLabel.text);
    }

    [Fact]
    public void OtherPlayersProfileIsOpenedAndBlocked()
    {
        SocialScene.Build(typeof(OthersProfileScreenController));
        SocialScene.Windows((WindowIdentifiers.OthersProfile_FixedPoint, SocialScene.Get<OthersProfile>()));
        var alice = SocialScene.Wake("alice");
        var bob = new SocialScene.Player("bob").User;
        SocialScene.LT.CommonUIController.PlayerController.OthersProfileButtonClicked(bob.Id, "");
        Assert.True(EngineHost.RunUntil(() => WindowController.Instance.IsWindowOpened(WindowIdentifiers.OthersProfile_FixedPoint), 300));
        Assert.Equal("bob", SocialScene.LT.OthersProfile.OtherProfileData.Name);

        SocialScene.Click<Button_OthersProfile_Block>();
        Assert.True(EngineHost.RunUntil(() => SocialScene.LT.UserData.BlockList.Contains(bob.Id), 300));
        Assert.Contains(bob.Id, alice.Data.BlockList);
        Assert.Equal(Loc.Unblock_User, SocialScene.LT.OthersProfile.BlockButtonLabel.text);
    }

    [Fact]
    public void PlayerFightsBackFromTheActivityFeed()
    {
        SocialScene.Build(typeof(GameController), typeof(Assets.Scripts.AI.AIController), typeof(MainMenu_LeftSlideBoxController), typeof(MainMenuController));
        var alice = SocialScene.Wake("alice");
        var bob = new SocialScene.Player("bob");
        bob.Send(OperationCode.StartOfflineDuelBattleRequest, ParameterCode.LoginId, alice.Id);
        bob.Send(OperationCode.FinishOfflineDuelBattleRequest, ParameterCode.IsSuccessful, true);
        SocialScene.LT.CommonUIController.PlayerController.GetActivities();
        Assert.True(EngineHost.RunUntil(() => SocialScene.LT.Activities.Count == 1, 300));
        var activities = SocialScene.LT.CommonUIController.PlayerController.ActivityTabController;
        var prefab = activities.ActivityScrollView.ScrollViewItemPrefab.GetComponent<ActivityScrollViewItem>();
        prefab.gameObject.AddComponent<UIButtonScale>();
        prefab.FightButton.gameObject.AddComponent<UISprite>();
        prefab.FightButton.gameObject.AddComponent<Button_Activity_Fight>();
        SocialScene.Open(activities);
        Assert.True(EngineHost.RunUntil(() => SocialScene.Rows(activities.ActivityScrollView).Count == 1, 300));
        var row = SocialScene.Rows(activities.ActivityScrollView)[0];
        Assert.Equal("bob", row.UserNameLabel.text);

        Assert.True(row.FightButton.GetComponent<Collider>().enabled);
        UICamera.Click(row.FightButton.gameObject);
        Assert.True(EngineHost.RunUntil(() => SocialScene.LT.Game.CurrentBattleMode == BattleModes.Ai, 300));
        Assert.Equal("bob", SocialScene.LT.GameController.PvpEnemyName);
        Assert.Same(bob.User, alice.Opponent);
    }

    [Fact]
    public void GuildGiftIsClaimed()
    {
        var guild = GuildScene(typeof(MainMenuController));
        CreateGuild(guild, "Knights");
        var bob = new SocialScene.Player("bob");
        bob.Send(OperationCode.JoinGuild, ParameterCode.GuildID, guild.GuildProfile.GuildID);
        bob.Send(OperationCode.SendGuildGift, ParameterCode.UserID, SocialScene.LT.UserData.UserId);
        var gifts = SocialScene.LT.CommonUIController.GiftController;
        SocialScene.Open(gifts.UserRewardClaimGiftScrollView);
        guild.GetGuildGiftsList();
        Assert.True(EngineHost.RunUntil(() => SocialScene.Rows(gifts.UserRewardClaimGiftScrollView).Count == 1, 300));

        UICamera.Click(SocialScene.Rows(gifts.UserRewardClaimGiftScrollView)[0].gameObject);
        var alice = ServerHost.Users.FindByName("alice");
        Assert.True(EngineHost.RunUntil(() => SocialScene.LT.CommonUIController.RewardBoxScreen.SpecialRewardBox != null, 300));
        Assert.Equal(5, SocialScene.LT.CommonUIController.RewardBoxScreen.SpecialRewardBox.SpecialRewards.Single().Amount);
        Assert.True(alice.Gifts.Single().IsClaimed);
        Assert.Equal(55, alice.Data.Energy);
    }

    /// <summary>The user creates a guild in the create window, with a flag of their choice.</summary>
    static void CreateGuild(GuildController guild, string name)
    {
        SocialScene.Open(guild.GuildListWindowController.GuildListWindow);
        SocialScene.Click<Button_Guild_CreateGuildWindowOpen>();
        guild.FlagCustomizationController.Window_EditFlag.GuildVisual = new GuildVisuals { GuildFlagColor = GuildColors.Red, GuildFlagIconColor = GuildColors.White };
        var create = guild.GuildListWindowController.CreateGuildWindow;
        create.GuildNameInput.value = name;
        create.GuildDescriptionInput.value = "We ride";
        create.TooglePublicGuild.value = true;
        SocialScene.Click<Button_Guild_CreateGuild>();
        Assert.True(EngineHost.RunUntil(() => guild.GuildProfile != null, 600));
    }

    static GuildController GuildScene(params Type[] more)
    {
        SocialScene.Build(new[] { typeof(GuildController), typeof(ChatController), typeof(MainMenu_LeftSlideBoxController) }.Concat(more).ToArray());
        var guild = SocialScene.Get<GuildController>();
        SocialScene.Fill(guild.GuildTabController.TabObjects, 6, guild);
        SocialScene.Wake("alice");
        return guild;
    }
}
